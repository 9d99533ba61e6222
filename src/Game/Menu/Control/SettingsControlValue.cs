/*
 * A settings control that shows a value between two arrow animations and steps it left or right.
 * The value is either a number in a range, formatted with Formating, or an index into the Choices
 * string array. Three input paths all end in ModifySetting: mouse releases over an arrow while the
 * mouse is visible, first-player controller presses while selected, and repeat steps while a
 * direction is held. ModifySetting wraps or clamps the new value and plays the matching arrow's
 * animation. Only if the value actually changed does it store the value and call ChangedValue. The
 * Value setter keeps the displayed string in step with the number, and Render centres that string
 * in the value area.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Paris.System.Input;
using Paris.Game.Controller;
using Paris.Engine.System;
using Paris.Engine.Graphics.Animations;

namespace Paris.Game.Menu.Control
{
    public class SettingsControlValue : SettingsControl
    {
        public SettingsControlValue() { }

        private const string SETTINGSCONTROL_SETTINGS_ARROWLEFT = "2d\\Animations\\Menus\\Settings\\ArrowLeft\\Arrowleft";
        private const string SETTINGSCONTROL_SETTINGS_ARROWRIGHT = "2d\\Animations\\Menus\\Settings\\ArrowRight\\Arrowright";

        /// <summary>
        /// Seconds between repeated steps while a direction is held. It is also the wait before the
        /// first repeat.
        /// </summary>
        private const float OPTIONS_DELAY_HOLD_MOVE = 0.2f;

        AnimatedObject2d leftArrow = new AnimatedObject2d();
        AnimatedObject2d rightArrow = new AnimatedObject2d();

        /// <summary>
        /// An index into choices when Choices is set; otherwise the numeric setting itself.
        /// </summary>
        int intValue = 0;
        string formatting = "{0}";
        string stringValue = "";

        string[] choices = null;

        bool canHoldToChange = true;
        bool allowLoopThru = true;

        /// <summary>
        /// A half-open range [min, max) for numeric values. Equal bounds turn range checking off.
        /// </summary>
        int min;
        int max;

        float pressingLeftTimer = 0;
        float pressingRightTimer = 0;

        #region Accessors

        /// <summary>
        /// Setting visibility also shows or hides both arrows; the getter reports only the label.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                leftArrow.Visible = value;
                rightArrow.Visible = value;
                base.Visible = value;
            }
        }

        public int Value
        {
            get { return intValue; }
            set
            {
                intValue = value;

                // stringValue is refreshed only here, so Choices and Formating must be set before
                // Value for the text to match. When Choices is set, the value must be a valid
                // index into it.
                if (choices == null)
                {
                    stringValue = string.Format(Formating, intValue);
                }
                else
                {
                    stringValue = choices[intValue];
                }
            }
        }

        public bool AllowLoopThru
        {
            get { return allowLoopThru; }
            set { allowLoopThru = value; }
        }

        public bool CanHoldToChange
        {
            get { return canHoldToChange; }
            set { canHoldToChange = value; }
        }

        public string Formating
        {
            get { return formatting; }
            set { formatting = value; }
        }

        public string[] Choices
        {
            get { return choices; }
            set { choices = value; }
        }

        /// <summary>
        /// The getter reads the left arrow's animation. PressLeft and the reset in Tick also change
        /// that animation, so it can differ from the label's.
        /// </summary>
        public override int CurrentAnimation
        {
            get { return leftArrow.CurrentAnimation; }
            set
            {
                base.CurrentAnimation = value;
                leftArrow.CurrentAnimation = value;
                rightArrow.CurrentAnimation = value;
            }
        }

        #endregion

        public override void Init(string i_sLabelPath, Vector2 i_vPos, int i_Width)
        {
            base.Init(i_sLabelPath, i_vPos, i_Width);

            Vector2 v = i_vPos;

            //Left arrow
            if (i_sLabelPath != "")
            {
                // With a label, the value area is centred SETTINGSCONTROL_SETTINGS_INFO_OFFSET_X
                // to the right of it.
                v.X += SETTINGSCONTROL_SETTINGS_INFO_OFFSET_X;
            }

            v.X -= i_Width / 2;

            leftArrow.AnimationSetPath = SETTINGSCONTROL_SETTINGS_ARROWLEFT;
            leftArrow.SetPosition(v);

            //Right arrow
            v = i_vPos;

            if (i_sLabelPath != "")
            {
                v.X += SETTINGSCONTROL_SETTINGS_INFO_OFFSET_X;
            }

            // The arrows sit at the value centre minus half the width and plus half the width plus
            // one. A width of 100 puts them 85 and 186 pixels past the label.
            v.X += (i_Width / 2 + 1); 

            rightArrow.AnimationSetPath = SETTINGSCONTROL_SETTINGS_ARROWRIGHT;
            rightArrow.SetPosition(v);
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            leftArrow.Tick(deltaTime);

            // Once the arrow's animation 3 has finished, it goes back to animation 2.
            if (leftArrow.Finished)
            {
                if (leftArrow.CurrentAnimation == 3)
                {
                    leftArrow.CurrentAnimation = 2;
                }
            }

            rightArrow.Tick(deltaTime);

            if (rightArrow.Finished)
            {
                if (rightArrow.CurrentAnimation == 3)
                {
                    rightArrow.CurrentAnimation = 2;
                }
            }

            // Mouse clicks do not check Selected, so any visible control reacts to a release over
            // its arrows.
            if (Renderer.Singleton.IsMouseVisible)
            {
                //Mouse support (only when it is visible)
                Vector2 mousePos = InputManager.Singleton.GetMousePosition();

                if (ClickedLeft(mousePos))
                {
                    ModifySetting(-1);
                }
                else if (ClickedRight(mousePos))
                {
                    ModifySetting(1);
                }
            }

            //I know it's terrible but this is the only way I can have the delay time to hold the arrow buttons
            if (Selected)
            {
                // Assumes player 0's controller is a PlayerController. Direction and press queries
                // come only from that player.
                PlayerController controller = (PlayerController)PlayerManager.Singleton.Players[0].Controller;
                Vector2 key = controller.GetDirection(false);

                //Check pressingLeftTimer
                if (pressingLeftTimer > 0 && CanHoldToChange)
                {
                    //Check if left key is pressed
                    if (key.X < 0)
                    {
                        //Count time
                        pressingLeftTimer -= deltaTime;

                        //Modify the settings again
                        if (pressingLeftTimer <= 0)
                        {
                            // Holding left after a press repeats the step every
                            // OPTIONS_DELAY_HOLD_MOVE seconds, about every 12 frames at 60 frames
                            // per second. Releasing sets the timer to 0, which stops repeats until
                            // the next JustPressedLeft.
                            pressingLeftTimer = OPTIONS_DELAY_HOLD_MOVE;

                            ModifySetting(-1);
                        }
                    }
                    else //No longer pressing the left key
                    {
                        pressingLeftTimer = 0;
                    }
                }

                //Left and right key
                if (controller.JustPressedRight())
                {
                    // A fresh press steps once at once and arms the hold timer. Right is checked
                    // first, so pressing both directions steps right.
                    pressingRightTimer = OPTIONS_DELAY_HOLD_MOVE;

                    ModifySetting(1);
                }
                else if (controller.JustPressedLeft())
                {
                    pressingLeftTimer = OPTIONS_DELAY_HOLD_MOVE;

                    ModifySetting(-1);
                }

                //Check pressingRightTimer
                if (pressingRightTimer > 0 && CanHoldToChange)
                {
                    // This check runs after the press handling. The right timer therefore starts
                    // counting on the press frame itself, while the left timer starts on the next
                    // frame.
                    if (key.X > 0)
                    {
                        //Count time
                        pressingRightTimer -= deltaTime;

                        //Modify the settings again
                        if (pressingRightTimer <= 0)
                        {
                            pressingRightTimer = OPTIONS_DELAY_HOLD_MOVE;

                            ModifySetting(1);
                        }
                    }
                    else
                    {
                        pressingRightTimer = 0;
                    }
                }
            }
        }

        public override void Render()
        {
            base.Render();

            if (Visible)
            {
                Renderer renderer = Renderer.Singleton;

                //Arrows
                leftArrow.Render();
                rightArrow.Render();

                //Setting value
                Vector2 v = label.Position2D;

                if (label.AnimationSetPath != "")
                {
                    v.X += SETTINGSCONTROL_SETTINGS_INFO_OFFSET_X;
                }

                if (CurrentAnimation != 0 && CurrentAnimation != 1)
                {
                    Vector2 size = renderer.MeasureString(FontType, stringValue);

                    v.X -= size.X / 2;
                    v.Y = v.Y + TextOffsetY;

                    renderer.DrawText(FontType, v, stringValue, Color.Black);
                }
            }
        }

        /// <summary>
        /// max is exclusive: SetRange(0, 5) allows values 0 to 4.
        /// </summary>
        public void SetRange(int i_iMin, int i_iMax)
        {
            min = i_iMin;
            max = i_iMax;
        }

        protected override void ModifySetting(int i_iDiff)
        {
            base.ModifySetting(i_iDiff);

            int newValue = Value + i_iDiff;

            //Range check with choices
            if (choices != null)
            {
                // With 3 choices and looping on, stepping left from 0 gives 2 and stepping right
                // from 2 gives 0. With looping off, the value stays at 0 or at 2.
                if (newValue < 0)
                {
                    if (AllowLoopThru)
                    {
                        newValue = choices.Length - 1;
                    }
                    else
                    {
                        newValue = 0;
                    }
                }
                else if (newValue >= choices.Length)
                {
                    if (AllowLoopThru)
                    {
                        newValue -= choices.Length;
                    }
                    else
                    {
                        newValue = choices.Length - 1;
                    }
                }
            }
            else //Range check with range
            {
                // When min equals max, as it does before SetRange is called, the number is not
                // bounded at all.
                if (min != max)
                {
                    if (newValue < min)
                    {
                        if (AllowLoopThru)
                        {
                            // Looping below min jumps to max - 1. With range 0 to 5, stepping left
                            // from 0 gives 4. Stepping right from 4 gives 0, or stays at 4 without
                            // looping.
                            newValue = max - 1;
                        }
                        else
                        {
                            newValue = min;
                        }
                    }
                    else if (newValue >= max)
                    {
                        if (AllowLoopThru)
                        {
                            newValue = min;
                        }
                        else
                        {
                            newValue = max - 1;
                        }
                    }
                }
            }

            // A clamped step that leaves the value unchanged plays no arrow animation and fires no
            // change.
            if (newValue != Value)
            {
                // The arrow follows the numeric change, not the input. A right step that wraps
                // back to the start plays the left arrow's animation.
                if (newValue > Value)
                {
                    PressRight();
                }
                else
                {
                    PressLeft();
                }

                Value = newValue;
                ChangedValue();
            }
        }

        protected void PressLeft()
        {
            leftArrow.CurrentAnimation = 3;
        }

        protected void PressRight()
        {
            rightArrow.CurrentAnimation = 3;
        }

        private bool ClickedLeft(Vector2 i_vMousePos)
        {
            // The hit test uses the arrow's current frame rectangle. A click counts on release of
            // the left button, not on press.
            Rectangle rect = leftArrow.GetCurrentFrameRect(true);

            return InputManager.Singleton.IsMouseLeftJustReleased() && rect.Contains((int)i_vMousePos.X, (int)i_vMousePos.Y);
        }

        private bool ClickedRight(Vector2 i_vMousePos)
        {
            Rectangle rect = rightArrow.GetCurrentFrameRect(true);

            return InputManager.Singleton.IsMouseLeftJustReleased() && rect.Contains((int)i_vMousePos.X, (int)i_vMousePos.Y);
        }
    }
}
