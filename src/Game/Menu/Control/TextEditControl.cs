/*
 * Reads at most one just-pressed key each tick while visible, appending lower-case letters, digits
 * or a space up to MaxLength or removing the last character on Backspace. Render draws the value
 * after a "> " prompt with a trailing underscore as the cursor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.Graphics;
using Paris.Engine.Menu.Control;
using Paris.System.Input;

namespace Paris.Game.Menu.Control
{
    /// <summary>
    /// A one-line text field typed on the keyboard: letters, digits and space; Backspace erases.
    /// </summary>
    public class TextEditControl : SelectionMenuControl
    {
        public string Value { get; set; } = "";

        public int MaxLength { get; set; } = 32;

        public int Font { get; set; } = (int)FontData.FontType.Terminal;

        public Color TextColor { get; set; } = Color.White;

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            if (!Visible)
            {
                return;
            }

            Keys key = InputManager.Singleton.KeyboardJustPressedKey();
            // Backspace on an empty value falls to the next branch but matches none of its key
            // tests, so nothing changes.
            if (key == Keys.Back && Value.Length > 0)
            {
                Value = Value.Substring(0, Value.Length - 1);
            }
            else if (Value.Length < MaxLength)
            {
                // Once Value reaches MaxLength, typing is ignored but Backspace still works,
                // because it is tested first.
                if (key >= Keys.A && key <= Keys.Z)
                {
                    // Letters are always added in lower case: Keys.C is two past Keys.A, giving
                    // 'a' + 2 = 'c'.
                    Value += (char)('a' + (key - Keys.A));
                }
                else if (key >= Keys.D0 && key <= Keys.D9)
                {
                    // Keys.D7 is seven past Keys.D0, giving '7'; number-pad keys lie outside D0 to
                    // D9 and are ignored.
                    Value += (char)('0' + (key - Keys.D0));
                }
                else if (key == Keys.Space)
                {
                    Value += ' ';
                }
            }
        }

        public override void Render()
        {
            base.Render();
            Renderer.Singleton.DrawText(Font, Position2D, "> " + Value + "_", TextColor);
        }
    }
}
