/*
 * Renders a menu item made of a gamepad button glyph followed by optional localised text, with
 * alignment, letter case, colour and an optional drop shadow set through editor-visible
 * properties. Render positions both pieces using the width that GetWidth computes, and
 * GetSelectionZone builds the hit rectangle from the same width and alignment.
 */
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Menu.Control;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using System;

namespace Paris.Game.Menu.Control
{
    public class ButtonControl : MenuObject
    {
        #region Constants
        /// <summary>
        /// Pixel gap between the glyph and the text, counted both in Render's layout and in
        /// GetWidth.
        /// </summary>
        public const int BUTTON_TEXT_OFFSET = 2;
        #endregion

        #region Attributes
        FontData.FontType font;
        Renderer.Alignment alignment;
        Paris.Menu.TextCase textCase;

        Color color = Color.White;
        /// <summary>
        /// LocID.Count means no text; Render then draws only the glyph.
        /// </summary>
        private LocID locId = LocID.Count;
        /// <summary>
        /// A zero offset means no shadow is drawn.
        /// </summary>
        private Vector2 dropShadow = Vector2.Zero;
        private ButtonRender.BRButtons button = ButtonRender.BRButtons.B;
        private GamePadButtonType buttonType;
        #endregion

        #region Properties
        [Category("Instance"), Description("Draw text with this font."), GameObjectAttributes(GameObjectAttributes.PropertyScope.This)]
        public FontData.FontType TextFont { get { return font; } set { font = value; } }
        [Category("Instance"), Description("Offset of drop shadow. (0,0 to have none"), GameObjectAttributes(GameObjectAttributes.PropertyScope.This)]
        public Vector2 DropShadowOffset { get { return dropShadow; } set { dropShadow = value; } }
        [Category("Instance"), Description("Button to display."), GameObjectAttributes(GameObjectAttributes.PropertyScope.This)]
        public ButtonRender.BRButtons Button { get { return button; } set { button = value; } }
        [Category("Instance"), Description("Affects rendering of text"), GameObjectAttributes(GameObjectAttributes.PropertyScope.This)]
        public Paris.Menu.TextCase Case { get { return textCase; } set { textCase = value; } }
        [Category("Instance"), Description("Text color."), GameObjectAttributes(GameObjectAttributes.PropertyScope.This)]
        public Color TextColor { get { return color; } set { color = value; } }
        [Category("Instance"), Description("Text to draw."), GameObjectAttributes(GameObjectAttributes.PropertyScope.This)]
        public LocID Text { get { return locId; } set { locId = value; } }
        [Category("Instance"), Description("Alignement of text."), GameObjectAttributes(GameObjectAttributes.PropertyScope.This)]
        public Renderer.Alignment Alignement { get { return alignment; } set { alignment = value; } }
        public GamePadButtonType ButtonType { get { return buttonType; } set { buttonType = value; } }
        #endregion

        #region Public Methods
        public override void Render()
        {
            base.Render();

            Renderer renderer = Renderer.Singleton;

            FontData.FontType font = TextFont;

            float buttonSize = GetWidth();

            Vector2 position = Position2D;
            // Position2D is the anchor. For Center the item is shifted left by half its full width
            // and for Right by all of it, while Left keeps the anchor at the glyph's left edge.
            switch (Alignement)
            {
                case Renderer.Alignment.Center:
                    position.X -= buttonSize / 2;
                    break;
                case Renderer.Alignment.Right:
                    position.X -= buttonSize;
                    break;
            }

            // Render measures the glyph for the renderer's current pad type, while GetWidth
            // measures it with the ButtonType property.
            Vector2 buttonMeasure = renderer.ButtonRender.MeasureButton(renderer.ButtonRender.CurrentPadType, Button, (int)font);

            Vector2 buttonPosition = position;
            position.X += buttonMeasure.X + BUTTON_TEXT_OFFSET;

            Vector2 measure = Vector2.Zero;

            // The text is cased before it is measured, so the measured height matches the text
            // that is drawn.
            if (Text != LocID.Count)
            {
                string text = LocManager.Singleton.GetString((int)Text);
                switch (Case)
                {
                    case Paris.Menu.TextCase.Lowercase:
                        text = text.ToLower();
                        break;
                    case Paris.Menu.TextCase.Uppercase:
                        text = text.ToUpper();
                        break;
                }
                measure = renderer.MeasureString(text);
                if (DropShadowOffset != Vector2.Zero)
                {
                    // The forced colour is cleared so the shadow is drawn in black, then restored
                    // before the main text is drawn.
                    Color? color = renderer.ForcedTextColor;
                    renderer.ForcedTextColor = null;
                    renderer.DrawTextAligned((int)(TextFont), position + DropShadowOffset, text, Color.Black, Renderer.Alignment.Left);
                    renderer.ForcedTextColor = color;
                }
                renderer.DrawTextAligned((int)(TextFont), position, text, TextColor, Renderer.Alignment.Left);                               
            }

            // Centres the glyph vertically on the text. With text 12 pixels high and a 16-pixel
            // glyph, Ceiling(-2) gives -2, so the glyph is drawn 2 pixels lower. With no text the
            // height is 0, and the glyph drops by half its own height, rounded toward zero.
            Vector2 offset = new Vector2(0, (int)Math.Ceiling((measure.Y - buttonMeasure.Y) / 2));
            renderer.ButtonRender.Render(renderer.ButtonRender.CurrentPadType, Button, (int)font, buttonPosition - offset, Renderer.Alignment.Left, TextColor);
        }
        
        public float GetWidth()
        {
            float width = 0;

            // The width is the uncased text's width in TextFont plus the glyph width and the gap;
            // with no text, it is just the glyph plus the gap.
            if (locId != LocID.Count)
            {
                width = Renderer.Singleton.MeasureString((int)TextFont, LocManager.Singleton.GetString((int)Text)).X;
            }

            width += Renderer.Singleton.ButtonRender.MeasureButton(ButtonType, Button, (int)TextFont).X + BUTTON_TEXT_OFFSET;

            return width;
        }

        public override Rectangle GetSelectionZone()
        {
            float width = GetWidth();

            Vector2 measure = Renderer.Singleton.MeasureString((int)(TextFont), LocManager.Singleton.GetString((int)Text));
            // The zone starts at Position, not Position2D, with its top raised by the text height.
            // It spans the full width, is as tall as the glyph, and is then shifted for alignment
            // the same way Render shifts its drawing.
            Rectangle zone = new Rectangle((int)Position.X, (int)(Position.Y - measure.Y), (int)width, (int)Renderer.Singleton.ButtonRender.MeasureButton(ButtonType, Button, (int)TextFont).Y);

            switch (Alignement)
            {
                case Renderer.Alignment.Center:
                    zone.X -= (int)(width / 2);
                    break;
                case Renderer.Alignment.Right:
                    zone.X -= (int)(width);
                    break;
            }

            return zone;
        }
        #endregion
    }
}
