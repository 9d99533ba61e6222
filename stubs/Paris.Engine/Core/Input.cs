// Stand-in for the missing Paris engine: input (InputManager reads MonoGame's keyboard, mouse and pads; KeyboardConfig maps keys).
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Utilities;

namespace Paris.System.Input
{
    /// <summary>Where a player's input comes from: pads 0-3, then keyboard, mouse, network.</summary>
    public enum ParisInputType
    {
        NONE = -1,
        Controller0 = 0,
        Controller1 = 1,
        Controller2 = 2,
        Controller3 = 3,
        Keyboard = 4,
        Mouse = 5,
        Network = 6,
        /// <summary>The Enter key, as answered by SomeonePressedStart when asked for it.</summary>
        ENTER = 7,
    }

    /// <summary>Control schemes: one per pad; Count is the first input type after the pads (the keyboard).</summary>
    public enum ControllerSchemeNames
    {
        Count = 4,
    }

    /// <summary>Game actions a KeyboardConfig maps; the game declares them (GameKeysData.GameKeys) and casts.</summary>
    public enum BaseGameKeys
    {
    }

    public class KeyboardConfig
    {
        public Keys DpadUp { get; set; }
        public Keys DpadDown { get; set; }
        public Keys DpadLeft { get; set; }
        public Keys DpadRight { get; set; }
        public Keys RightThumbUp { get; set; }
        public Keys RightThumbDown { get; set; }
        public Keys RightThumbLeft { get; set; }
        public Keys RightThumbRight { get; set; }
        public Keys Start { get; set; }

        public KeyboardConfig()
        {
            Reset();
        }

        /// <summary>Default keys: arrows for both directions, Enter for start.</summary>
        public virtual void Reset()
        {
            DpadUp = Keys.Up;
            DpadDown = Keys.Down;
            DpadLeft = Keys.Left;
            DpadRight = Keys.Right;
            RightThumbUp = Keys.Up;
            RightThumbDown = Keys.Down;
            RightThumbLeft = Keys.Left;
            RightThumbRight = Keys.Right;
            Start = Keys.Enter;
        }

        /// <summary>The engine maps no game key itself; derived configs do.</summary>
        public virtual Keys GetConfigKey(BaseGameKeys i_gameKey)
        {
            return Keys.None;
        }

        public virtual void SetConfigKey(BaseGameKeys i_gameKey, Keys i_key)
        {
        }
    }

    public class InputManager
    {
        private const int PAD_COUNT = 4;

        public static InputManager Singleton { get; private set; }

        public static KeyboardConfig KeyboardCfg { get; set; } = new KeyboardConfig();

        /// <summary>Keyboard and mouse are read only while the game window is active.</summary>
        public bool GameActive { get; set; }

        /// <summary>Per pad: may it rumble.</summary>
        public List<bool> AllowRumble { get; } = new List<bool> { true, true, true, true };

        private KeyboardState mKeys;
        private KeyboardState mOldKeys;
        private MouseState mMouse;
        private MouseState mOldMouse;
        private GamePadState[] mPads = new GamePadState[PAD_COUNT];
        private GamePadState[] mOldPads = new GamePadState[PAD_COUNT];
        private float[] mRumbleTimers = new float[PAD_COUNT];

        public InputManager()
        {
            Singleton = this;
        }

        public void Tick(float i_fDeltaTime)
        {
            mOldKeys = mKeys;
            mOldMouse = mMouse;
            mKeys = GameActive ? Keyboard.GetState() : new KeyboardState();
            mMouse = GameActive ? Mouse.GetState() : new MouseState(mOldMouse.X, mOldMouse.Y, mOldMouse.ScrollWheelValue,
                ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);

            for (int i = 0; i < PAD_COUNT; i++)
            {
                mOldPads[i] = mPads[i];
                mPads[i] = GamePad.GetState(i);
                if (mPads[i].IsConnected != mOldPads[i].IsConnected)
                {
                    Logger.Info("Gamepad {0} {1}", i, mPads[i].IsConnected ? "connected" : "disconnected");
                }

                if (mRumbleTimers[i] > 0.0f)
                {
                    mRumbleTimers[i] -= i_fDeltaTime;
                    if (mRumbleTimers[i] <= 0.0f)
                    {
                        GamePad.SetVibration(i, 0.0f, 0.0f);
                    }
                }
            }
        }

        #region Keyboard

        public bool IsKeyPressed(Keys i_key)
        {
            return mKeys.IsKeyDown(i_key);
        }

        public bool IsKeyJustPressed(Keys i_key)
        {
            return mKeys.IsKeyDown(i_key) && mOldKeys.IsKeyUp(i_key);
        }

        /// <summary>A key pressed this frame, or Keys.None.</summary>
        public Keys KeyboardJustPressedKey()
        {
            foreach (Keys key in mKeys.GetPressedKeys())
            {
                if (mOldKeys.IsKeyUp(key))
                {
                    return key;
                }
            }
            return Keys.None;
        }

        #endregion

        #region Mouse

        public Vector2 GetMousePosition()
        {
            return mMouse.Position.ToVector2();
        }

        /// <summary>How far the mouse moved this frame, for the keyboard/mouse input types (zero for others).</summary>
        public Vector2 GetMouseDeltaPosition(int i_iInputType)
        {
            if (i_iInputType != (int)ParisInputType.Keyboard && i_iInputType != (int)ParisInputType.Mouse)
            {
                return Vector2.Zero;
            }
            return (mMouse.Position - mOldMouse.Position).ToVector2();
        }

        public bool IsMouseLeftJustReleased()
        {
            return mMouse.LeftButton == ButtonState.Released && mOldMouse.LeftButton == ButtonState.Pressed;
        }

        #endregion

        #region Pads

        public bool IsButtonPressed(int i_iPad, Buttons i_button)
        {
            return mPads[i_iPad].IsButtonDown(i_button);
        }

        public bool IsButtonJustPressed(int i_iPad, Buttons i_button)
        {
            return mPads[i_iPad].IsButtonDown(i_button) && !mOldPads[i_iPad].IsButtonDown(i_button);
        }

        /// <summary>A button pressed this frame on the pad, or 0.</summary>
        public Buttons ControllerPressedKey(int i_iPad)
        {
            foreach (Buttons button in Enum.GetValues<Buttons>())
            {
                if (IsButtonJustPressed(i_iPad, button))
                {
                    return button;
                }
            }
            return 0;
        }

        public GamePadThumbSticks GetThumbsticks(int i_iPad)
        {
            return mPads[i_iPad].ThumbSticks;
        }

        public float GetTriggerLevel(bool i_bRight, ParisInputType i_type)
        {
            int pad = PadIndex(i_type);
            if (pad < 0)
            {
                return 0.0f;
            }
            return i_bRight ? mPads[pad].Triggers.Right : mPads[pad].Triggers.Left;
        }

        public bool IsDisconnected(int i_iPad)
        {
            return !mPads[i_iPad].IsConnected;
        }

        /// <summary>Index of the first plugged-in pad, or -1.</summary>
        public int HasPluggedInController()
        {
            for (int i = 0; i < PAD_COUNT; i++)
            {
                if (GamePad.GetCapabilities(i).IsConnected)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>Button glyphs for the input: the pad's configured type (Xbox by default), or Keyboard.</summary>
        public GamePadButtonType GetButtonType(ParisInputType i_type)
        {
            int pad = PadIndex(i_type);
            if (pad < 0)
            {
                return GamePadButtonType.Keyboard;
            }
            PadConfig config = GamePad.Settings?[pad];
            GamePadButtonType type;
            if (config != null && config.JoystickName != null && GamePad.ButtonConfigList.TryGetValue(config.JoystickName, out type))
            {
                return type;
            }
            return GamePadButtonType.Xbox;
        }

        /// <summary>Rumbles a pad (when allowed) at the intensity for the duration in seconds.</summary>
        public void SetRumble(ParisInputType i_type, float i_fIntensity, float i_fDuration)
        {
            int pad = PadIndex(i_type);
            if (pad >= 0 && AllowRumble[pad])
            {
                GamePad.SetVibration(pad, i_fIntensity, i_fIntensity);
                mRumbleTimers[pad] = i_fDuration;
            }
        }

        #endregion

        #region Directions (Y is up)

        /// <summary>Left stick and d-pad of a pad (analog: the stick's own value when it is moved), or the keyboard's d-pad keys.</summary>
        public Vector2 GetDirection(ParisInputType i_type, bool i_bAnalog)
        {
            int pad = PadIndex(i_type);
            if (pad >= 0)
            {
                Vector2 stick = mPads[pad].ThumbSticks.Left;
                if (i_bAnalog && stick != Vector2.Zero)
                {
                    return stick;
                }
                return PadDirection(pad, IsButtonPressed);
            }
            if (i_type == ParisInputType.Keyboard)
            {
                return Dir(IsKeyPressed(KeyboardCfg.DpadUp), IsKeyPressed(KeyboardCfg.DpadDown),
                    IsKeyPressed(KeyboardCfg.DpadLeft), IsKeyPressed(KeyboardCfg.DpadRight));
            }
            return Vector2.Zero;
        }

        /// <summary>Directions pressed this frame (d-pad or left stick; keyboard d-pad keys).</summary>
        public Vector2 GetDirectionJustPressed(ParisInputType i_type)
        {
            int pad = PadIndex(i_type);
            if (pad >= 0)
            {
                return PadDirection(pad, IsButtonJustPressed);
            }
            if (i_type == ParisInputType.Keyboard)
            {
                return Dir(IsKeyJustPressed(KeyboardCfg.DpadUp), IsKeyJustPressed(KeyboardCfg.DpadDown),
                    IsKeyJustPressed(KeyboardCfg.DpadLeft), IsKeyJustPressed(KeyboardCfg.DpadRight));
            }
            return Vector2.Zero;
        }

        /// <summary>Right stick of a pad (analog or -1/0/1), or the keyboard's right-thumb keys.</summary>
        public Vector2 GetDirectionRightThumb(ParisInputType i_type, bool i_bAnalog)
        {
            int pad = PadIndex(i_type);
            if (pad >= 0)
            {
                Vector2 stick = mPads[pad].ThumbSticks.Right;
                if (i_bAnalog)
                {
                    return stick;
                }
                return Dir(stick.Y >= 0.5f, stick.Y <= -0.5f, stick.X <= -0.5f, stick.X >= 0.5f);
            }
            if (i_type == ParisInputType.Keyboard)
            {
                return Dir(IsKeyPressed(KeyboardCfg.RightThumbUp), IsKeyPressed(KeyboardCfg.RightThumbDown),
                    IsKeyPressed(KeyboardCfg.RightThumbLeft), IsKeyPressed(KeyboardCfg.RightThumbRight));
            }
            return Vector2.Zero;
        }

        #endregion

        #region Anyone

        /// <summary>Any key, pad button or mouse click this frame.</summary>
        public bool SomeonePressedSomething()
        {
            if (KeyboardJustPressedKey() != Keys.None || IsMouseLeftJustReleased())
            {
                return true;
            }
            for (int i = 0; i < PAD_COUNT; i++)
            {
                if (ControllerPressedKey(i) != 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Who pressed start this frame: ENTER for the Enter key (when asked), a pad, the keyboard's start key,
        /// the mouse (when asked), else NONE.</summary>
        public ParisInputType SomeonePressedStart(bool i_bMouse, bool i_bEnter = false)
        {
            if (i_bEnter && IsKeyJustPressed(Keys.Enter))
            {
                return ParisInputType.ENTER;
            }
            for (int i = 0; i < PAD_COUNT; i++)
            {
                if (IsButtonJustPressed(i, Buttons.Start))
                {
                    return (ParisInputType)i;
                }
            }
            if (IsKeyJustPressed(KeyboardCfg.Start))
            {
                return ParisInputType.Keyboard;
            }
            if (i_bMouse && IsMouseLeftJustReleased())
            {
                return ParisInputType.Mouse;
            }
            return ParisInputType.NONE;
        }

        #endregion

        private static int PadIndex(ParisInputType i_type)
        {
            return (i_type >= ParisInputType.Controller0 && i_type <= ParisInputType.Controller3) ? (int)i_type : -1;
        }

        /// <summary>The d-pad or left stick of a pad as read by the given test (pressed, or just pressed).</summary>
        private static Vector2 PadDirection(int i_iPad, Func<int, Buttons, bool> i_pressed)
        {
            return Dir(i_pressed(i_iPad, Buttons.DPadUp) || i_pressed(i_iPad, Buttons.LeftThumbstickUp),
                i_pressed(i_iPad, Buttons.DPadDown) || i_pressed(i_iPad, Buttons.LeftThumbstickDown),
                i_pressed(i_iPad, Buttons.DPadLeft) || i_pressed(i_iPad, Buttons.LeftThumbstickLeft),
                i_pressed(i_iPad, Buttons.DPadRight) || i_pressed(i_iPad, Buttons.LeftThumbstickRight));
        }

        private static Vector2 Dir(bool i_bUp, bool i_bDown, bool i_bLeft, bool i_bRight)
        {
            return new Vector2(i_bLeft ? -1 : (i_bRight ? 1 : 0), i_bUp ? 1 : (i_bDown ? -1 : 0));
        }
    }
}
