/*
 * Turns raw keyboard, mouse and gamepad state from InputManager.Singleton into the game actions a
 * MainController answers, such as accept, jump, shoot, page flips and several kinds of direction.
 * Each instance is bound to one input source by SetController, which stores the ParisInputType and
 * derives a gamepad index from it. Every query then branches on that type, reading remappable keys
 * from Config for the keyboard and fixed buttons for gamepads, and most keyboard queries return
 * false while the shared SuspendKeyboardController flag is set. Tick must run once per frame to
 * drive a horizontal double-tap detector, and DidTributeCode is polled per frame to follow a
 * twelve-step input sequence. Static arrays hold per-gamepad quick-item and double-tap settings
 * shared by all instances.
 */
#pragma warning disable 0162

using System;
using System.IO;
using Paris.Game.Data;
using Paris.System;
using Paris.Game.System;
using Paris.System.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using NLog;

namespace Paris.Game.Controller
{
    public class PlayerController : MainController
    {
        private static Logger log = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Matches the number of entries in PLAYERCONTROLLER_SPEED below.
        /// </summary>
        public const int PLAYERCONTROLLER_SPEED_LEVELS = 3;
        /// <summary>
        /// One speed value per level, three entries, so valid level indexes are 0 to 2.
        /// </summary>
        private static readonly float[] PLAYERCONTROLLER_SPEED = { 60f, 80f, 100f };

        /// <summary>
        /// Fallback returned by Config when the input manager holds no MKKeyboardConfig. It is also
        /// the fixed key source for the tribute-code sequence, so player remapping does not change
        /// those keys.
        /// </summary>
        private static readonly MKKeyboardConfig DEFAULT_KEYCONFIG = new MKKeyboardConfig();

        /// <summary>
        /// Static, so it is shared by every PlayerController. The constructor sets it to false, so
        /// creating any instance clears a suspension.
        /// </summary>
        public static bool SuspendKeyboardController { get; set; }

        /// <summary>
        /// Extends the base keyboard configuration with game-specific keys; Reset assigns defaults
        /// and SetConfigKey/GetConfigKey map GameKeysData.GameKeys values onto these properties.
        /// </summary>
        public class MKKeyboardConfig : KeyboardConfig
        {
            public Keys Accept { get; set; }
            public Keys Cancel { get; set; }
            public Keys Jump { get; set; }
            public Keys Roll { get; set; }
            
            public Keys Reload { get; set; }
            public Keys Shoot { get; set; }
            public Keys Melee { get; set; }

            public Keys SubMenu { get; set; }
            public Keys StartMenu { get; set; }
            public Keys SpeakMenu { get; set; }

            public Keys SwitchToGun { get; set; }
            public Keys SwitchToTransceiver { get; set; }
            public Keys SwitchToLeftItemSlot { get; set; }
            public Keys SwitchToRightItemSlot { get; set; }
            
            public Keys MenuUp { get; set; }
            public Keys MenuLeft { get; set; }
            public Keys MenuDown { get; set; }
            public Keys MenuRight { get; set; }
            public Keys MenuAction { get; set; }
            public Keys ShowInventory { get; set; }
            
            public override void Reset()
            {
                // The base reset runs first so the assignments below override any base defaults,
                // including the inherited Start key.
                base.Reset();
                
                Start = Keys.Enter;
                Melee = Keys.I;

                // Several defaults share a key: Accept and Jump are both K, Cancel and Roll both
                // L, Reload and MenuAction both Space, and Start and SubMenu both Enter, so one
                // press can satisfy more than one query.
                Accept = Keys.K;
                Cancel = Keys.L;
                Jump = Keys.K;
                Roll = Keys.L;

                Reload = Keys.Space;
                StartMenu = Keys.Escape;
                SubMenu = Keys.Enter;
                SpeakMenu = Keys.LeftShift;
                Shoot = Keys.J;
                SwitchToGun = Keys.R;
                SwitchToTransceiver = Keys.F;
                SwitchToLeftItemSlot = Keys.C;
                SwitchToRightItemSlot = Keys.V;
                
                MenuUp = Keys.W;
                MenuLeft = Keys.A;
                MenuDown = Keys.S;
                MenuRight = Keys.D;
                MenuAction = Keys.Space;
                
                ShowInventory = Keys.P;
            }

            public override void SetConfigKey(BaseGameKeys i_gameKey, Keys i_key)
            {
                // The base call runs first so keys the base class knows are stored there as well;
                // game keys not listed in the switch keep only the base effect.
                base.SetConfigKey(i_gameKey, i_key);
                
                GameKeysData.GameKeys gameKey = (GameKeysData.GameKeys)i_gameKey;
                switch (gameKey)
                {
                    case GameKeysData.GameKeys.Confirm: Accept = i_key; break;
                    case GameKeysData.GameKeys.Cancel: Cancel = i_key; break;
                    case GameKeysData.GameKeys.Jump: Jump = i_key; break;
                    case GameKeysData.GameKeys.ShowInventory: ShowInventory = i_key; break;
                    case GameKeysData.GameKeys.Shoot: Shoot = i_key; break;
                    case GameKeysData.GameKeys.Roll: Roll = i_key; break;
                    case GameKeysData.GameKeys.Melee: Melee = i_key; break;
                    case GameKeysData.GameKeys.Reload: Reload = i_key; break;
                    case GameKeysData.GameKeys.StartMenu: StartMenu = i_key; break;
                    case GameKeysData.GameKeys.SubMenu: SubMenu = i_key; break;
                    case GameKeysData.GameKeys.SpeakMenu: SpeakMenu = i_key; break;
                    case GameKeysData.GameKeys.SwitchToGun: SwitchToGun = i_key; break;
                    case GameKeysData.GameKeys.SwitchToTransceiver: SwitchToTransceiver = i_key; break;
                    case GameKeysData.GameKeys.SwitchToLeftItemSlot: SwitchToLeftItemSlot = i_key; break;
                    case GameKeysData.GameKeys.SwitchToRightItemSlot: SwitchToRightItemSlot = i_key; break;
                    case GameKeysData.GameKeys.MenuUp: MenuUp = i_key; break;
                    case GameKeysData.GameKeys.MenuLeft: MenuLeft = i_key; break;
                    case GameKeysData.GameKeys.MenuDown: MenuDown = i_key; break;
                    case GameKeysData.GameKeys.MenuRight: MenuRight = i_key; break;
                    case GameKeysData.GameKeys.MenuAction: MenuAction = i_key; break;
                    // The four camera game keys write the inherited RightThumb properties, which
                    // GetQuickItemDirection reads as the keyboard quick-item directions.
                    case GameKeysData.GameKeys.CameraUp: RightThumbUp = i_key; break;
                    case GameKeysData.GameKeys.CameraLeft: RightThumbLeft = i_key; break;
                    case GameKeysData.GameKeys.CameraDown: RightThumbDown = i_key; break;
                    case GameKeysData.GameKeys.CameraRight: RightThumbRight = i_key; break;
                }
            }
            
            public override Keys GetConfigKey(BaseGameKeys i_gameKey)
            {
                // The base lookup is taken first and returned only when the game key is not one of
                // the cases below; a listed case overrides whatever the base returned.
                Keys key = base.GetConfigKey(i_gameKey);

                GameKeysData.GameKeys gameKey = (GameKeysData.GameKeys)i_gameKey;
                
                switch (gameKey)
                {
                    case GameKeysData.GameKeys.Confirm: return Accept;
                    case GameKeysData.GameKeys.Cancel: return Cancel;
                    case GameKeysData.GameKeys.Jump: return Jump;
                    case GameKeysData.GameKeys.Shoot: return Shoot;
                    case GameKeysData.GameKeys.Roll: return Roll;
                    case GameKeysData.GameKeys.Melee: return Melee;
                    case GameKeysData.GameKeys.ShowInventory: return ShowInventory;
                    case GameKeysData.GameKeys.Reload: return Reload;
                    case GameKeysData.GameKeys.StartMenu: return StartMenu;
                    case GameKeysData.GameKeys.SubMenu: return SubMenu;
                    case GameKeysData.GameKeys.SpeakMenu: return SpeakMenu;
                    case GameKeysData.GameKeys.SwitchToGun: return SwitchToGun;
                    case GameKeysData.GameKeys.SwitchToTransceiver: return SwitchToTransceiver;
                    case GameKeysData.GameKeys.SwitchToLeftItemSlot: return SwitchToLeftItemSlot;
                    case GameKeysData.GameKeys.SwitchToRightItemSlot: return SwitchToRightItemSlot;
                    case GameKeysData.GameKeys.MenuUp: return MenuUp;
                    case GameKeysData.GameKeys.MenuLeft: return MenuLeft;
                    case GameKeysData.GameKeys.MenuDown: return MenuDown;
                    case GameKeysData.GameKeys.MenuRight: return MenuRight;
                    case GameKeysData.GameKeys.MenuAction: return MenuAction;
                    case GameKeysData.GameKeys.CameraUp: return RightThumbUp;
                    case GameKeysData.GameKeys.CameraLeft: return RightThumbLeft;
                    case GameKeysData.GameKeys.CameraDown: return RightThumbDown;
                    case GameKeysData.GameKeys.CameraRight: return RightThumbRight;
                }
                
                return key;
            }
        }
        
        /// <summary>
        /// Exposes the static per-gamepad array itself; assigning replaces the shared array for all
        /// instances. The constructor writes indexes 0 to 3 on first construction.
        /// </summary>
        public static bool[] AllowDoubleTapToRoll
        {
            get { return allowDoubleTapToRoll; }
            set { allowDoubleTapToRoll = value; }
        }

        /// <summary>
        /// Per-gamepad setting read by GetSmoothDirection: DPad stops the D-pad from steering,
        /// Thumbstick stops the left stick from steering, and Off lets both steer.
        /// </summary>
        public enum QuickItemMapping
        {
            Off,
            DPad,
            Thumbstick
        }

        /// <summary>
        /// Indexed by controllerIndex in GetSmoothDirection, so it needs an entry for each gamepad
        /// index 0 to 3.
        /// </summary>
        public static QuickItemMapping[] QuickItemSettings
        {
            get { return quickItemMapping; }
            set { quickItemMapping = value; }
        }

        /// <summary>
        /// New arrays start with the first enum value, Off, so both D-pad and stick steer until a
        /// setting is stored.
        /// </summary>
        private static QuickItemMapping[] quickItemMapping = new QuickItemMapping[4];
        private static bool[] allowDoubleTapToRoll = new bool[4];
        
        /// <summary>
        /// Set only by SetController; every query branches on it.
        /// </summary>
        private ParisInputType controllerType;
        /// <summary>
        /// Derived from GetPlayerIndex in SetController; gamepad queries pass it to the input
        /// manager.
        /// </summary>
        private int controllerIndex;
        /// <summary>
        /// Side of the first press in a double tap, true for right.
        /// </summary>
        private bool doubleTapRight;
        /// <summary>
        /// Double-tap stage used by Tick: 0 waits for a horizontal press, 1 waits for release, 2
        /// waits for a second press on the same side.
        /// </summary>
        private int dirDoubleTapStep;
        /// <summary>
        /// Time left in the current double-tap window; reaching zero returns the detector to stage
        /// 0.
        /// </summary>
        private float doubleTapTimer;
        /// <summary>
        /// Cleared at the start of every Tick and set only in the Tick that completes a double tap,
        /// so it stays true for one tick.
        /// </summary>
        private bool doubleTappedDirection;
        /// <summary>
        /// Gamepad buttons DidTributeCode expects in order, twelve entries; the keyboard order
        /// comes from GetCurrentKeyboardKeyForTributeCode.
        /// </summary>
        public static readonly Buttons[] TRIBUTE_CODE =
        {
            Buttons.DPadLeft, Buttons.DPadLeft, Buttons.DPadLeft,
            Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadUp, Buttons.DPadDown,
            Buttons.Y, Buttons.A
        };

        /// <summary>
        /// Window length in the same units as Tick's deltaTime; at 60 ticks per second with
        /// deltaTime about 0.0167, the window lasts about six ticks.
        /// </summary>
        private const float DOUBLETAP_TIME = 0.1f;
        /// <summary>
        /// Number of sequence entries matched so far, 0 to 11; it returns to 0 on a wrong press or
        /// after the full sequence.
        /// </summary>
        private int tributeCodeStep;
        /// <summary>
        /// Static, so the double-tap defaults are written only by the first instance ever
        /// constructed.
        /// </summary>
        private static bool initialized;

        public PlayerController()
        {
            if (!initialized)
            {
                for (int i = 0; i < 4; i++)
                {
                    allowDoubleTapToRoll[i] = false;
                }

                initialized = true;
            }

            SuspendKeyboardController = false;
        }
        
        /// <summary>
        /// Reads InputManager.KeyboardCfg on every access, so a configuration replaced at run time
        /// is picked up on the next query.
        /// </summary>
        public static MKKeyboardConfig Config
        {
            get
            {
                MKKeyboardConfig config = InputManager.KeyboardCfg as MKKeyboardConfig;
                if (config == null)
                    return DEFAULT_KEYCONFIG;
                return config;
            }
        }

        public override ParisInputType GetControllerType()
        {
            return controllerType;
        }

        public override GamePadButtonType GetButtonType()
        {
            // The input manager decides the button style from the stored controller type.
            return InputManager.Singleton.GetButtonType(controllerType);
        }

        /// <summary>
        /// Base data is written first, then one encoded direction. With i_bZeroOut the zero vector
        /// is encoded instead of live input, so the packet keeps the same layout either way.
        /// GetDirection(false) keeps mouse movement out of the packet.
        /// </summary>
        public override void WritePacket(BinaryWriter i_packetWriter, bool i_bZeroOut)
        {
            base.WritePacket(i_packetWriter, i_bZeroOut);

            Vector2 direction = Vector2.Zero;

            if (!i_bZeroOut)
                direction = GetDirection(false);

            i_packetWriter.Write(DirToByte(direction));
        }

        /// <summary>
        /// Only the four gamepad types can report a lost connection; keyboard, mouse and any other
        /// type always read as connected.
        /// </summary>
        public override bool Disconnected()
        {
            switch (controllerType)
            {
                case ParisInputType.Controller0:
                case ParisInputType.Controller1:
                case ParisInputType.Controller2:
                case ParisInputType.Controller3:
                    return InputManager.Singleton.IsDisconnected(controllerIndex);
            }

            return false;
        }

        /// <summary>
        /// Type values 0 to 3 are treated as gamepads here; any other source has no trigger and
        /// reads 0.
        /// </summary>
        public override float Gas()
        {
            if ((int)controllerType <= 3 && (int)controllerType >= 0)
                return InputManager.Singleton.GetTriggerLevel(true, controllerType);
            else
                return 0f;
        }

        /// <summary>
        /// Type values 0 to 3 map straight onto PlayerIndex, so a type value of 2 gives
        /// PlayerIndex.Three; other sources use the base result.
        /// </summary>
        public override PlayerIndex GetPlayerIndex()
        {
            if ((int)controllerType <= 3 && (int)controllerType >= 0)
                return (PlayerIndex)controllerType;

            return base.GetPlayerIndex();
        }

        /// <summary>
        /// The type must be stored before GetPlayerIndex runs because that method reads it; for
        /// non-gamepad types the index is whatever the base class returns.
        /// </summary>
        public override void SetController(ParisInputType i_iControllerType)
        {
            controllerType = i_iControllerType;
            controllerIndex = (int)GetPlayerIndex();
        }

        public override Vector2 GetMenuDirection(bool i_bJust)
        {
            // The keyboard builds a digital vector from the remappable menu keys; Y is positive
            // for up. When opposite keys are both down, Up beats Down and Left beats Right, so
            // holding W and D with the defaults gives (1, 1).
            if (controllerType == ParisInputType.Keyboard)
            {
                Vector2 newDir = Vector2.Zero;
                // i_bJust selects keys pressed this frame only, for one-step menu moves; otherwise
                // held keys count.
                if (i_bJust)
                {
                    if (InputManager.Singleton.IsKeyJustPressed(Config.MenuUp))
                        newDir.Y = 1;
                    else if (InputManager.Singleton.IsKeyJustPressed(Config.MenuDown))
                        newDir.Y = -1;

                    if (InputManager.Singleton.IsKeyJustPressed(Config.MenuLeft))
                        newDir.X = -1;
                    else if (InputManager.Singleton.IsKeyJustPressed(Config.MenuRight))
                        newDir.X = 1;
                }
                else
                {
                    if (InputManager.Singleton.IsKeyPressed(Config.MenuUp))
                        newDir.Y = 1;
                    else if (InputManager.Singleton.IsKeyPressed(Config.MenuDown))
                        newDir.Y = -1;

                    if (InputManager.Singleton.IsKeyPressed(Config.MenuLeft))
                        newDir.X = -1;
                    else if (InputManager.Singleton.IsKeyPressed(Config.MenuRight))
                        newDir.X = 1;
                }

                return newDir;
            }
            else
            {
                // Gamepads and other sources take the input manager's menu direction.
                if (i_bJust)
                {
                    return InputManager.Singleton.GetDirectionJustPressed(controllerType);
                }
                else
                {
                    return InputManager.Singleton.GetDirection(controllerType, false);
                }
            }
        }

        /// <summary>
        /// Produces a digital direction whose components are -1, 0 or 1, without normalising, so
        /// diagonals have length about 1.41.
        /// </summary>
        public override Vector2 GetDirection(bool i_bGetMouseDelta = true)
        {
            Vector2 dir = Vector2.Zero;
            float lengthScale = 1f;

            if ((int)controllerType <= 3 && (int)controllerType >= 0)
            {
                // The D-pad is read first; on each axis one side wins over the other when both are
                // pressed.
                if (InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.DPadLeft))
                    dir.X = -1;
                else if (InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.DPadRight))
                    dir.X = 1;
                if (InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.DPadUp))
                    dir.Y = 1;
                else if (InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.DPadDown))
                    dir.Y = -1;

                // The left stick then overrides each axis on its own when that axis passes 0.5,
                // snapped to plus or minus 1. With D-pad Up held and the stick at (0.7, -0.2), X
                // becomes 1 from the stick and Y stays 1 from the D-pad.
                Vector2 thumbLeft = InputManager.Singleton.GetThumbsticks(controllerIndex).Left;
                if (Math.Abs(thumbLeft.X) >= 0.5f)
                {
                    dir.X = 1 * Math.Sign(thumbLeft.X);
                }

                if (Math.Abs(thumbLeft.Y) >= 0.5f)
                {
                    dir.Y = 1 * Math.Sign(thumbLeft.Y);
                }
            }
            else
            {
                // Keyboard, mouse and other sources take the input manager's direction.
                dir = InputManager.Singleton.GetDirection(controllerType, true);
            }

            if (i_bGetMouseDelta)
            {
                // checks if its the mouse controller or the keyboard controller
                if (controllerType == ParisInputType.Keyboard || controllerType == ParisInputType.Mouse)
                {
                    // Mouse movement is used only when no other direction was found, so keys or
                    // stick take priority over the mouse.
                    if (dir == Vector2.Zero)
                    {
                        dir = InputManager.Singleton.GetMouseDeltaPosition((int)controllerType);
                        // Screen Y grows downward, so the sign is flipped to match the
                        // positive-is-up convention of the other directions.
                        dir.Y *= -1.0f;
                    }
                }
            }
            return (dir * lengthScale);
        }
        
        /// <summary>
        /// Like GetDirection but keeps analog stick values, and lets QuickItemSettings take the
        /// D-pad or the stick away from movement so it can be used for quick items instead.
        /// </summary>
        public override Vector2 GetSmoothDirection(bool i_bGetMouseDelta = true)
        {
            Vector2 dir = Vector2.Zero;
            float lengthScale = 1f;

            if ((int)controllerType <= 3 && (int)controllerType >= 0)
            {
                // With the DPad mapping the D-pad is left to GetQuickItemDirection and does not
                // steer.
                if (QuickItemSettings[controllerIndex] != QuickItemMapping.DPad)
                {
                    if (InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.DPadLeft))
                        dir.X = -1;
                    else if (InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.DPadRight))
                        dir.X = 1;
                    if (InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.DPadUp))
                        dir.Y = 1;
                    else if (InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.DPadDown))
                        dir.Y = -1;
                }

                if (QuickItemSettings[controllerIndex] != QuickItemMapping.Thumbstick)
                {
                    // Unlike GetDirection, the stick replaces both components when its whole
                    // vector reaches length 0.5: (0.3, 0.4) has length 0.5 and is used as is,
                    // while (0.3, 0.3) has length about 0.42 and leaves the D-pad value in place.
                    Vector2 thumbLeft = InputManager.Singleton.GetThumbsticks(controllerIndex).Left;
                    if (thumbLeft.Length() >= 0.5f)
                    {
                        dir.X = thumbLeft.X;
                        dir.Y = thumbLeft.Y;
                    }
                }
            }
            else
            {
                dir = InputManager.Singleton.GetDirection(controllerType, true);
            }

            if (i_bGetMouseDelta)
            {
                // checks if its the mouse controller or the keyboard controller
                if (controllerType == ParisInputType.Keyboard ||
                    controllerType == ParisInputType.Mouse)
                {
                    // The same mouse fallback as GetDirection, with Y flipped for the same reason.
                    if (dir == Vector2.Zero)
                    {
                        dir = InputManager.Singleton.GetMouseDeltaPosition((int) controllerType);
                        dir.Y *= -1.0f;
                    }
                }
            }

            return (dir * lengthScale);
        }

        /// <summary>
        /// Gamepads always read the D-pad here whatever QuickItemSettings holds; the keyboard reads
        /// the right-thumb keys that the camera game keys set. Other sources get the zero vector.
        /// The keyboard branch does not check SuspendKeyboardController.
        /// </summary>
        public override Vector2 GetQuickItemDirection(bool i_bJust = false)
        {
            Vector2 dir = Vector2.Zero;
            if ((int)controllerType <= 3 && (int)controllerType >= 0)
            {
                if (i_bJust)
                {
                    if (InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.DPadLeft)) 
                        dir.X = -1;
                    else if (InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.DPadRight)) 
                        dir.X = 1;
                    if (InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.DPadUp)) 
                        dir.Y = 1;
                    else if (InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.DPadDown)) 
                        dir.Y = -1;
                }
                else
                {
                    if (InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.DPadLeft)) 
                        dir.X = -1;
                    else if (InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.DPadRight)) 
                        dir.X = 1;
                    if (InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.DPadUp)) 
                        dir.Y = 1;
                    else if (InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.DPadDown)) 
                        dir.Y = -1;
                }
            }
            else if (controllerType == ParisInputType.Keyboard)          // Keyboard
            {
                if (i_bJust)
                {
                    if (InputManager.Singleton.IsKeyJustPressed(Config.RightThumbLeft)) 
                        dir.X = -1;
                    else if (InputManager.Singleton.IsKeyJustPressed(Config.RightThumbRight)) 
                        dir.X = 1;
                    if (InputManager.Singleton.IsKeyJustPressed(Config.RightThumbUp)) 
                        dir.Y = 1;
                    else if (InputManager.Singleton.IsKeyJustPressed(Config.RightThumbDown)) 
                        dir.Y = -1;
                }
                else
                {
                    if (InputManager.Singleton.IsKeyPressed(Config.RightThumbLeft)) 
                        dir.X = -1;
                    else if (InputManager.Singleton.IsKeyPressed(Config.RightThumbRight)) 
                        dir.X = 1;
                    if (InputManager.Singleton.IsKeyPressed(Config.RightThumbUp)) 
                        dir.Y = 1;
                    else if (InputManager.Singleton.IsKeyPressed(Config.RightThumbDown))
                        dir.Y = -1;
                }

            }
            return dir;
        }

        public override Vector2 GetRightDirection()
        {
            // The right stick is read through the input manager for the stored type.
            return InputManager.Singleton.GetDirectionRightThumb(controllerType, false);
        }

        public override Vector2 GetMouseDelta()
        {
            // The type value is passed as the mouse source index.
            return InputManager.Singleton.GetMouseDeltaPosition((int)controllerType);
        }

        /// <summary>
        /// Advances the horizontal double-tap detector once per call. The same side must be
        /// pressed, released and pressed again, and each transition must come before the window
        /// runs out, or the detector falls back to stage 0.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            // Cleared first so a completed double tap is reported for this tick only.
            doubleTappedDirection = false;

            // Mouse movement is left out so only keys, D-pad and stick count as taps.
            Vector2 dir = GetDirection(false);
            // The timer runs down before the switch, so when it expires in this tick the same
            // tick's input can already start a new sequence at stage 0.
            if (doubleTapTimer > 0f)
            {
                doubleTapTimer -= deltaTime;
                if (doubleTapTimer <= 0f)
                {
                    dirDoubleTapStep = 0;
                    doubleTapTimer = 0f;
                }
            }

            switch (dirDoubleTapStep)
            {
                // Stages beyond 2 do nothing.
                default:
                    return;
                case 0:
                    // Any horizontal input starts the sequence and opens the window.
                    if (dir.X != 0)
                    {
                        doubleTapRight = dir.X > 0;
                        doubleTapTimer = DOUBLETAP_TIME;
                        dirDoubleTapStep++;
                    }
                    return;
                case 1:
                    // Release must come before the first window ends; it opens a fresh window for
                    // the second press.
                    if (dir.X == 0)
                    {
                        doubleTapTimer = DOUBLETAP_TIME;
                        dirDoubleTapStep++;
                    }
                    return;
                case 2:
                    if (dir.X != 0)
                    {
                        // A press on the opposite side does not complete or reset; the detector
                        // keeps waiting until the window expires.
                        if (doubleTapRight == (dir.X > 0))
                        {
                            dirDoubleTapStep = 0;
                            doubleTapTimer = 0f;
                            doubleTappedDirection = true;
                        }
                    }
                    break;
            }
        }

        public override bool FlipPageLeft(bool i_bHold)
        {
            // The keyboard uses fixed Shift keys rather than Config; Left Shift is also the
            // default SpeakMenu key.
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                {
                    if (!i_bHold)
                        return
                            InputManager.Singleton.IsKeyJustPressed(Keys.LeftShift);
                    else
                        return InputManager.Singleton.IsKeyPressed(Keys.LeftShift);
                }

                return false;
            }

            // Either the shoulder or the trigger counts; i_bHold chooses held state over a press
            // this frame.
            if (!i_bHold)
                return
                    InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.LeftShoulder) ||
                    InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.LeftTrigger);
            else
                return
                    InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.LeftShoulder) ||
                    InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.LeftTrigger);
        }

        public override bool FlipPageRight(bool i_bHold)
        {
            // Mirror of FlipPageLeft with Right Shift and the right shoulder and trigger.
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                {
                    if (!i_bHold)
                        return
                            InputManager.Singleton.IsKeyJustPressed(Keys.RightShift);
                    else
                        return InputManager.Singleton.IsKeyPressed(Keys.RightShift);
                }

                return false;
            }

            if (!i_bHold)
                return
                    InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.RightShoulder) ||
                    InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.RightTrigger);
            else
                return
                    InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.RightShoulder) ||
                    InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.RightTrigger);
        }

        /// <summary>
        /// The keyboard reads the remappable Jump key; other sources reuse Accept, so on a gamepad
        /// Jump and Accept are the same A press.
        /// </summary>
        public override bool Jump()
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.Jump);
                else
                    return false;
            }

            return Accept();
        }

        /// <summary>
        /// Help, Overwrite and Abandon all read the keyboard MenuAction key.
        /// </summary>
        public override bool Help()
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.MenuAction);
                else
                    return false;
            }

            return InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.Y);
        }

        /// <summary>
        /// On the keyboard this needs a press this frame, while on a gamepad a held Y counts.
        /// </summary>
        public override bool Overwrite()
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.MenuAction);
                else
                    return false;
            }

            return InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.Y);
        }

        public override bool Abandon()
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.MenuAction);
                else
                    return false;
            }

            return InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.Y);
        }

        /// <summary>
        /// The held counterpart of Jump: true every frame the Jump key or A stays down.
        /// </summary>
        public override bool PowerJump()
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyPressed(Config.Jump);
                else
                    return false;
            }

            return InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.A);
        }

        /// <summary>
        /// Always false for this controller; i_playerID is not read.
        /// </summary>
        public override bool Roll(byte i_playerID)
        {
            return false;
        }

        /// <summary>
        /// Always false for this controller.
        /// </summary>
        public override bool Dash()
        {
            return false;
        }

        /// <summary>
        /// Held state; on a gamepad the left trigger is shared with FlipPageLeft and SwapColor.
        /// </summary>
        public override bool Slowdown()
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyPressed(Config.Reload);
                else
                    return false;
            }

            return InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.LeftTrigger);
        }
        
        /// <summary>
        /// The keyboard uses the SwitchToGun key and gamepads the left shoulder; i_bHold picks held
        /// state over a press this frame.
        /// </summary>
        public override bool Aim(bool i_bHold)
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                {
                    if (i_bHold)
                        return InputManager.Singleton.IsKeyPressed(Config.SwitchToGun);
                    else
                        return InputManager.Singleton.IsKeyJustPressed(Config.SwitchToGun);
                }
                else
                    return false;
            }

            if (i_bHold)
                return InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.LeftShoulder);
            else
                return InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.LeftShoulder);
        }

        /// <summary>
        /// The keyboard uses the ShowInventory key and gamepads B, both as a press this frame.
        /// </summary>
        public override bool BuyOrLaunch()
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.ShowInventory);
                return false;
            }

            return InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.B);
        }

        /// <summary>
        /// The keyboard Shoot key or gamepad X; i_bHold picks held state over a press this frame.
        /// </summary>
        public override bool Shoot(bool i_bHold)
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                {
                    if (i_bHold)
                        return InputManager.Singleton.IsKeyPressed(Config.Shoot);
                    else
                        return InputManager.Singleton.IsKeyJustPressed(Config.Shoot);
                }
                else
                    return false;
            }

            if (i_bHold)
                return InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.X);
            else
                return InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.X);
        }

        /// <summary>
        /// A downward press this frame counts as pickup; SuspendKeyboardController is not checked
        /// here.
        /// </summary>
        public override bool Pickup()
        {
            return InputManager.Singleton.GetDirectionJustPressed(controllerType).Y < 0f;
        }

        /// <summary>
        /// Hookshot and UseItem share the keyboard Melee key; on a gamepad Hookshot uses the right
        /// trigger and UseItem uses Y.
        /// </summary>
        public override bool Hookshot(bool i_bHold)
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                {
                    if (i_bHold)
                        return InputManager.Singleton.IsKeyPressed(Config.Melee);
                    else
                        return InputManager.Singleton.IsKeyJustPressed(Config.Melee);
                }
                else
                    return false;
            }

            if (i_bHold)
                return InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.RightTrigger);
            else
                return InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.RightTrigger);
        }

        public override bool UseItem(bool i_bHold)
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                {
                    if (i_bHold)
                        return InputManager.Singleton.IsKeyPressed(Config.Melee);
                    else
                        return InputManager.Singleton.IsKeyJustPressed(Config.Melee);
                }
                else
                    return false;
            }

            if (i_bHold)
                return InputManager.Singleton.IsButtonPressed(controllerIndex, Buttons.Y);
            else
                return InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.Y);
        }

        /// <summary>
        /// Fires on the frame the left mouse button is let go. The keyboard type honours
        /// suspension, the mouse type does not, and gamepads always get false.
        /// </summary>
        public override bool MouseAccept()
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                    return InputManager.Singleton.IsMouseLeftJustReleased();
                return false;
            }
            else if (controllerType == ParisInputType.Mouse)
                return InputManager.Singleton.IsMouseLeftJustReleased();

            return false;
        }

        public override bool Accept()
        {
            // && binds tighter than ||, so Enter is accepted even while the keyboard is suspended:
            // suspended with Enter pressed gives (false && ...) || true, which is true.
            if (controllerType == ParisInputType.Keyboard)
            {
                return (!SuspendKeyboardController) && (InputManager.Singleton.IsKeyJustPressed(Config.Accept)) ||
                       (InputManager.Singleton.IsKeyJustPressed(Keys.Enter));
            }
            return InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.A);
        }

        public override bool Cancel()
        {
            // Same precedence as Accept: Escape cancels even while the keyboard is suspended.
            if (controllerType == ParisInputType.Keyboard)
            {
                return (!SuspendKeyboardController) && (InputManager.Singleton.IsKeyJustPressed(Config.Cancel)) ||
                                (InputManager.Singleton.IsKeyJustPressed(Keys.Escape));
            }


            return InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.B);
        }
        
        /// <summary>
        /// A suspended keyboard falls through to false, as do the mouse and any non-gamepad type.
        /// </summary>
        public bool PressedFilter()
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.MenuAction);
            }
            else if ((int)controllerType <= 3 && (int)controllerType >= 0)
                return InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.X);

            return false;
        }

        /// <summary>
        /// The same inputs as Shoot on a press this frame, so one press can both talk and shoot.
        /// </summary>
        public override bool Talk()
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.Shoot);
                else
                    return false;
            }
            return InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.X);
        }

        /// <summary>
        /// The four JustPressed queries honour suspension only for the keyboard and read the input
        /// manager's direction, with negative Y meaning down.
        /// </summary>
        public override bool JustPressedDown()
        {
            if((controllerType == ParisInputType.Keyboard) && SuspendKeyboardController)
                return false;
            return InputManager.Singleton.GetDirectionJustPressed(controllerType).Y < 0;
        }

        public override bool JustPressedUp()
        {
            if ((controllerType == ParisInputType.Keyboard) && SuspendKeyboardController)
                return false;
            return InputManager.Singleton.GetDirectionJustPressed(controllerType).Y > 0;
        }

        public override bool JustPressedLeft()
        {
            if ((controllerType == ParisInputType.Keyboard) && SuspendKeyboardController)
                return false;
            return InputManager.Singleton.GetDirectionJustPressed(controllerType).X < 0;
        }

        public override bool JustPressedRight()
        {
            if ((controllerType == ParisInputType.Keyboard) && SuspendKeyboardController)
                return false;
            return InputManager.Singleton.GetDirectionJustPressed(controllerType).X > 0;
        }

        public override bool PressedStart()
        {
            // A Start press while either Alt key is held is ignored, so Alt+Enter with the default
            // Start key does not count.
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.Start) && 
                           (!InputManager.Singleton.IsKeyPressed(Keys.LeftAlt)) &&
                           (!InputManager.Singleton.IsKeyPressed(Keys.RightAlt))
                        ;
                else
                    return false;
            }
            return InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.Start);
        }

        /// <summary>
        /// On a gamepad Pause and PressedStart both read the Start button.
        /// </summary>
        public override bool Pause()
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.StartMenu);
                else
                    return false;
            }
            return InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.Start);
        }

        /// <summary>
        /// The keyboard SubMenu key or the gamepad Back button.
        /// </summary>
        public override bool ShowSubMenu()
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Config.SubMenu);
                else
                    return false;
            }
            return InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.Back);
        }

        /// <summary>
        /// On the keyboard the StartMenu key or a Start press both count; a suspended keyboard gets
        /// false. Other sources go straight to PressedStart.
        /// </summary>
        public bool PressedPause()
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (SuspendKeyboardController)
                   return false;
                if (InputManager.Singleton.IsKeyJustPressed(Config.StartMenu))
                    return true;
            }
            return PressedStart();
        }

        /// <summary>
        /// The keyboard uses the fixed 0 key, not part of Config.
        /// </summary>
        public override bool SwapColor()
        {
            if (controllerType == ParisInputType.Keyboard)
            {
                if (!SuspendKeyboardController)
                    return InputManager.Singleton.IsKeyJustPressed(Keys.D0);
                else
                    return false;
            }

            return InputManager.Singleton.IsButtonJustPressed(controllerIndex, Buttons.LeftTrigger);
        }

        /// <summary>
        /// Keyboard version of TRIBUTE_CODE in the same order: three Left, three Right, Up, Down,
        /// Up, Down, then the Melee and Accept keys where the gamepad expects Y and A. It reads
        /// DEFAULT_KEYCONFIG, so remapped keys do not change the sequence. Steps outside 0 to 11
        /// give the zero key value, which DidTributeCode also treats as no press.
        /// </summary>
        private Keys GetCurrentKeyboardKeyForTributeCode()
        {
            switch (tributeCodeStep)
            {
                case 0:
                case 1:
                case 2:
                    return DEFAULT_KEYCONFIG.DpadLeft;
                case 3:
                case 4:
                case 5:
                    return DEFAULT_KEYCONFIG.DpadRight;
                case 6:
                case 8:
                    return DEFAULT_KEYCONFIG.DpadUp;
                case 7:
                case 9:
                    return DEFAULT_KEYCONFIG.DpadDown;
                case 10:
                    return DEFAULT_KEYCONFIG.Melee;
                case 11:
                    return DEFAULT_KEYCONFIG.Accept;
            }

            return (Keys) 0;
        }

        public void ResetTributeCode()
        {
            tributeCodeStep = 0;
        }

        /// <summary>
        /// Checks at most one new key or button per call. A correct press advances a step, a wrong
        /// press resets to step 0 without counting as a new first step, and a call with nothing
        /// pressed changes nothing. For example Left, Left, Left, Left resets on the fourth Left
        /// because Right was expected, so the sequence must start over.
        /// </summary>
        public bool DidTributeCode()
        {
            bool pressedSomethign = false;
            bool matchedLastStep = false;

            if (controllerType == ParisInputType.Keyboard)
            {
                // Only one just-pressed key is taken per call; the zero value means no key was
                // pressed.
                Keys k = InputManager.Singleton.KeyboardJustPressedKey();
                if (k != (Keys)0)
                {
                    pressedSomethign = true;
                    Keys desiredKey = GetCurrentKeyboardKeyForTributeCode();
                    matchedLastStep = k == desiredKey;
                }
            }
            else if ((int)controllerType <= 3)
            {
                // Gamepad presses are compared with the button expected at the current step; a
                // non-positive value means nothing was pressed.
                var b = InputManager.Singleton.ControllerPressedKey((int)controllerType);
                if ((int)b > 0)
                {
                    pressedSomethign = true;
                    matchedLastStep = b == TRIBUTE_CODE[tributeCodeStep];
                }
            }

            if (pressedSomethign)
            {
                if (!matchedLastStep)
                {
                    ResetTributeCode();
                }
                else
                {
                    tributeCodeStep++;
                    // Resetting at the full length keeps tributeCodeStep a valid index, and the
                    // method reports true only on the call that completes the sequence.
                    if (tributeCodeStep == TRIBUTE_CODE.Length)
                    {
                        ResetTributeCode();
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
