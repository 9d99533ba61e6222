/*
 * Draws a row of controller button prompts, each followed by its localized label, starting at a
 * fixed screen point. ActiveButtons is a flag set, and each set bit selects a button glyph and the
 * label stored for it through SetLocID. Drawing and measuring share one layout routine, so
 * MeasureDrawArea returns the size Render would cover with the same settings.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using System;

namespace Paris.Game.Menu.Control
{
    public class ButtonDisplay
    {
        private static readonly Vector2 MENU_BUTTON_TEXT_OFFSET = new Vector2(2, 0);
        private static readonly Vector2 MENU_BUTTON_TEXT_OFFSET_Y = new Vector2(0, -12);
        private static readonly Vector2 MENU_BUTTON_START = new Vector2(98.0f, 258.0f);
        private const int MENU_BUTTON_OFFSET = 10;

        /// <summary>
        /// Label loc IDs are indexed by flag bit position, not by flag value, and every entry
        /// starts at 0.
        /// </summary>
        int[] buttonLocID;

        GamePadButtonType buttonType;

        /// <summary>
        /// Which button to draw.
        /// </summary>
        MenuButtons activeButtons;


		public ButtonDisplay()
		{
			buttonLocID = new int[(int)MenuButtons.Count];

            for (int i = 0; i < (int)MenuButtons.Count; ++i )
            {
                buttonLocID[i] = 0;
            }

            TextColor = Color.White;
            ButtonColor = Color.White;
		}

        public Microsoft.Xna.Framework.Color ButtonColor { get; set; }

        public Microsoft.Xna.Framework.Color TextColor { get; set; }

        public Vector2 Position2D { get { return MENU_BUTTON_START; } }

        public GamePadButtonType ButtonType { get { return buttonType; } set { buttonType = value; } }

        public MenuButtons ActiveButtons { get { return activeButtons; } set { activeButtons = value; } }

		public void SetLocID(MenuButtons i_button, LocID i_locID)
		{
			// Turns a single-bit flag into its bit index by repeated halving: 8 becomes 4, then 2,
			// then 1, giving index 3. Flags 0 and 1 both map to index 0.
			int value = (int)i_button;

			int id = 0;

			while (value > 1)
			{
				value /= 2;
				id += 1;
			}


			buttonLocID[id] = (int)i_locID;
		}

        public Vector2 MeasureDrawArea()
        {
            return DrawInternal(true);
        }

        /// <summary>
        /// Walks the active bits in order, moving a pen from left to right. With i_bOffscreen true
        /// nothing is drawn and only the size is computed. Returns the width covered and the
        /// tallest label height, both relative to MENU_BUTTON_START; no active buttons gives (0,0).
        /// </summary>
        Vector2 DrawInternal(bool i_bOffscreen)
        {
            Vector2 cursor = MENU_BUTTON_START;
            Renderer renderer = Renderer.Singleton;

            Vector2 position = MENU_BUTTON_START;

            int fontIndex = (int)FontData.FontType.Regular;

            for (int i = 0; i < (int)MenuButtons.Count; ++i)
            {
                if (((int)ActiveButtons & (1 << i)) != 0)
                {
                    string text = LocManager.Singleton.GetString(buttonLocID[i]);

                    Vector2 textSize = renderer.MeasureString(fontIndex, text);

                    // Bit index i is cast straight to ButtonRender.BRButtons, so the MenuButtons
                    // bit order has to match that enum.
                    Vector2 buttonSize = renderer.ButtonRender.MeasureButton(ButtonType, (ButtonRender.BRButtons)i, fontIndex);

                    // This is subtracted from the position below, so the glyph sits a quarter of
                    // its own height lower than the label.
                    Vector2 adjustment = new Vector2(0, -buttonSize.Y / 4);

                    if (!i_bOffscreen)
                    {
                        renderer.ButtonRender.Render(ButtonType, (ButtonRender.BRButtons)i, fontIndex, position - adjustment, Renderer.Alignment.Left, ButtonColor);
                    }

                    position.X += buttonSize.X + MENU_BUTTON_TEXT_OFFSET.X;


                    if (!i_bOffscreen)
					{
                    	renderer.DrawTextAligned(fontIndex, position, text, TextColor, Renderer.Alignment.Left);
					}

                    // Example: a 16-wide glyph and a 40-wide label starting at X 98 put the label
                    // at 116 and the next glyph at 166.
                    position.X += MENU_BUTTON_OFFSET + textSize.X;

                    cursor.X = position.X;
                    cursor.Y = Math.Max(cursor.Y, position.Y + textSize.Y);
                }
            }


            return (cursor - MENU_BUTTON_START);
        }

        public void Render()
        {
            DrawInternal(false);
        }
    }
}
