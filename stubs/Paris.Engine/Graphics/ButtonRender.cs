// Stand-in for the missing Paris engine: pad/keyboard button icons (no art: each icon is a blank box).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.Graphics;

namespace Paris.Engine
{
    public class ButtonRender
    {
        /// <summary>Button icons; values 0-6 follow the bits of the game's MenuButtons (ButtonDisplay casts them).</summary>
        public enum BRButtons
        {
            B = 0,
            A = 1,
            X = 3,
            Y = 4,
            BUTTON_SELECT = 5,
            BUTTON_DPAD_LEFT = 7,
        }

        Renderer renderer;

        public ButtonRender(Renderer renderer)
        {
            this.renderer = renderer;
        }

        /// <summary>Pad type whose icons are shown by default.</summary>
        public GamePadButtonType CurrentPadType { get; set; }

        /// <summary>An icon is a square one glyph row high.</summary>
        public Vector2 MeasureButton(GamePadButtonType padType, BRButtons button, int font)
        {
            return new Vector2(Renderer.GlyphSize.Y, Renderer.GlyphSize.Y);
        }

        public void Render(GamePadButtonType padType, BRButtons button, int font, Vector2 position, Renderer.Alignment alignment, Color color)
        {
            Vector2 size = MeasureButton(padType, button, font);
            if (alignment == Renderer.Alignment.Center)
            {
                position.X -= size.X / 2;
            }
            else if (alignment == Renderer.Alignment.Right)
            {
                position.X -= size.X;
            }
            else if (alignment == Renderer.Alignment.BottomLeft)
            {
                position.Y -= size.Y;
            }
            renderer.DrawBox(new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y), color);
        }
    }
}
