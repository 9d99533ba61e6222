/*
 * A text-entry settings control that appends typed letters and digits while selected and removes
 * the last character on Backspace. Every accepted edit calls ChangedValue, so the base flag and
 * callback fire. MaxLength caps the text, and zero means no cap. When nothing has been typed, the
 * Value getter and Render fall back to DefaultValue. Render draws the text in black in the value
 * area, with a cursor animation after the last character while more text fits.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris.System.Input;
using Paris.Engine.Graphics.Animations;

namespace Paris.Game.Menu.Control
{
    public class SettingsControlTextField : SettingsControl
    {
        public SettingsControlTextField() { }

        /// <summary>
        /// Scanned every Tick while selected. Only these keys produce text, so punctuation and
        /// spaces are never entered.
        /// </summary>
        private static readonly Keys[] TEXTFIELD_ALPHANUMERIC_KEYS = new Keys[]
        {
            Keys.A, Keys.B, Keys.C, Keys.D, Keys.E, Keys.F, Keys.G, Keys.H, Keys.I, Keys.J, Keys.K, Keys.L, Keys.M,
            Keys.N, Keys.O, Keys.P, Keys.Q, Keys.R, Keys.S, Keys.T, Keys.U, Keys.V, Keys.W, Keys.X, Keys.Y, Keys.Z,
            
            Keys.NumPad0, Keys.NumPad1, Keys.NumPad2, Keys.NumPad3, Keys.NumPad4, 
            Keys.NumPad5, Keys.NumPad6, Keys.NumPad7, Keys.NumPad8, Keys.NumPad9,

            Keys.D0, Keys.D1, Keys.D2, Keys.D3, Keys.D4,
            Keys.D5, Keys.D6, Keys.D7, Keys.D8, Keys.D9
        };

        private const string TEXTFIELD_CURSOR = "2d\\Animations\\Menus\\Settings\\TextCursor\\Textcursor";

        private string value = "";
        private string defaultValue = "";
        private int maxLength = 0;

        /// <summary>
        /// Cursor animation. It is ticked only while the field is selected and is drawn right after
        /// the typed text.
        /// </summary>
        AnimatedObject2d cursor = new AnimatedObject2d();

        /// <summary>
        /// Value-area width given to Init. Render shifts the text left by half of it.
        /// </summary>
        int width;

        #region Accessors

        public int MaxLength
        {
            private get { return maxLength; }
            set { maxLength = value; }
        }

        public string Value
        {
            // Returns DefaultValue while the typed text is empty, so callers get the default until
            // something is entered.
            get { return value.Length == 0 ? defaultValue : value; }
            set { this.value = value; }
        }

        public string DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        #endregion

        public override void Init(string i_sLabelPath, Vector2 i_vPos, int i_Width)
        {
            base.Init(i_sLabelPath, i_vPos, i_Width);

            width = i_Width;
            cursor.AnimationSetPath = TEXTFIELD_CURSOR;
        }
        
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            if (Selected)
            {
                //Accept letters and numbers
                foreach (Keys key in TEXTFIELD_ALPHANUMERIC_KEYS)
                {
                    if (InputManager.Singleton.IsKeyJustPressed(key))
                    {
                        // Key names drive the mapping. NumPad keys have 7-character names such as
                        // "NumPad7", and the last character is the digit.
                        if (key.ToString().Length == 7 && key.ToString().Substring(0, 6) == "NumPad")
                        {
                            AddText(key.ToString().Substring(6, 1));
                        }
                        else if (key.ToString().Length == 2 && key.ToString().Substring(0, 1) == "D")
                        {
                            // Top-row digits are named "D0" to "D9". The letter D is named just
                            // "D", so it falls through to the letter branch. Top-row digits are
                            // ignored while either Shift key is held.
                            if (!InputManager.Singleton.IsKeyPressed(Keys.LeftShift) && !InputManager.Singleton.IsKeyPressed(Keys.RightShift))
                            {
                                AddText(key.ToString().Substring(1, 1));
                            }
                        }
                        else
                        {
                            // Letter key names are single letters, so Shift gives "A" and no Shift
                            // gives "a".
                            if (InputManager.Singleton.IsKeyPressed(Keys.LeftShift) || InputManager.Singleton.IsKeyPressed(Keys.RightShift))
                            {
                                AddText(key.ToString().ToUpper());
                            }
                            else
                            {
                                AddText(key.ToString().ToLower());
                            }
                        }
                    }
                }

                //Backspace support
                if (InputManager.Singleton.IsKeyJustPressed(Keys.Back))
                {
                    //Remove the last character
                    if (value.Length > 0)
                    {
                        value = value.Remove(value.Length - 1);
                    }

                    // Runs even when the text was already empty and nothing was removed.
                    ChangedValue();
                }

                //Cursor
                cursor.Tick(deltaTime);
            }
        }

        public override void Render()
        {
            base.Render();

            // The text and cursor are drawn only when the label's animation is neither 0 nor 1.
            if (CurrentAnimation != 0 && CurrentAnimation != 1)
            {
                Renderer renderer = Renderer.Singleton;

                Vector2 v = label.Position2D;

                if (label.AnimationSetPath != "")
                {
                    // With a label, the text starts SETTINGSCONTROL_SETTINGS_INFO_OFFSET_X minus
                    // half the width to the right of it. A width of 100 gives 85 pixels.
                    v.X += (SETTINGSCONTROL_SETTINGS_INFO_OFFSET_X - width / 2);
                }

                // A selected field shows its raw text even when empty, so the cursor starts at the
                // left edge. An unselected empty field shows DefaultValue instead.
                v.Y = v.Y + TextOffsetY;

                //Draw value or default
                if(Selected || value.Length > 0)
                    renderer.DrawText(FontType, v, value, Color.Black);
                else
                    renderer.DrawText(FontType, v, defaultValue, Color.Black);

                //Cursor
                if (Selected && (MaxLength == 0 || value.Length < MaxLength))
                {
                    // The cursor goes right after the typed text, measured in the same font. It is
                    // hidden once the text reaches MaxLength.
                    v.X += renderer.MeasureString(FontType, value).X;

                    cursor.SetPosition(v);
                    cursor.Render();
                }
            }
        }

        private void AddText(string i_text)
        {
            // Rejects the whole string if it would exceed maxLength. With maxLength 5 and "abcd"
            // typed, one more character is accepted and the next is not.
            if (maxLength == 0 || value.Length + i_text.Length <= maxLength)
            {
                //Add letter
                this.value += i_text;

                ChangedValue();
            }
        }
    }
}
