/*
 * Draws the title logo with a blinking PRESS START prompt and waits for Start from any of four
 * gamepads or the keyboard. The device that presses Start is registered as a player. On the next
 * tick the screen switches to the intro cutscene if it has not played yet, otherwise to
 * TerminusContext. Once a start is requested, Tick no longer updates the blink or reads input.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.System.Localisation;
using Paris.Engine.System;
using Paris.Game.System;
using Paris.System.Input;
using Microsoft.Xna.Framework.Input;

namespace Paris.Game.Menu {
    public class TitleScreen : Context {
        //--------------------------------------------------------------------------------
        // Constants
        //--------------------------------------------------------------------------------
        /// <summary>Logo: "Menu\Intro\TitleScreen"</summary>
        private const string TITLESCREEN_LOGO = "Menu\\Intro\\TitleScreen";
        /// <summary>"Press Start" text: "PRESS START"</summary>
        private const string TITLESCREEN_PRESSSTART_TXT = "PRESS START";

        /// <summary>"Press Start" position: (128, 126)</summary>
        private readonly Vector2 TITLESCREEN_PRESSSTART_POS = new Vector2(128, 126);
        /// <summary>Fade in/out duration: 1.0f</summary>
        private const float TITLESCREEN_FADE_DURACTION = MENU_TRANSITION_TIME;
        //--------------------------------------------------------------------------------
        // Context
        //--------------------------------------------------------------------------------
        private Texture2D m_logoTxt;

        /// <summary>
        /// Counts down to the next blink toggle; every MENU_TRANSITION_TIME the prompt flips
        /// between shown and hidden.
        /// </summary>
        private float m_fLocalTimer = TITLESCREEN_FADE_DURACTION;
        private bool m_bBlinkedOut = false;

        /// <summary>
        /// Set by PressedStart and checked at the top of the next Tick, so the switch happens after
        /// the current input pass is done.
        /// </summary>
        private bool m_bRequestStart = false;

        //--------------------------------------------------------------------------------
        // Functions
        //--------------------------------------------------------------------------------

        public override void Init() {
            base.Init();
            m_logoTxt = ContextManager.Singleton.LoadContent<Texture2D>(TITLESCREEN_LOGO);
        }
        public override void Tick(float deltaTime) {
            // Returns before base.Tick and the input polling, so on later ticks further Start
            // presses cannot add more players.
            if (m_bRequestStart) {
                ContextManager CM = ContextManager.Singleton;
                if(!CutsceneMenu.PlayedIntro)
                {
                    CutsceneMenu.DoIntro = true;
                    CM.SwitchToContext(typeof(CutsceneMenu).AssemblyQualifiedName,
                        MENU_TRANSITION_TIME, Color.Black);
                }
                else
                    // Make sure a splash Context doesn't muck up our controls in the main menu
                    CM.SwitchToContext(typeof(TerminusContext).AssemblyQualifiedName,
                        MENU_TRANSITION_TIME, Color.Black);
                return;
            }
            base.Tick(deltaTime);
            // Update our blink
            m_fLocalTimer -= deltaTime;
            // The timer is reset to the full period rather than carried over, so the overshoot of
            // the last frame is dropped.
            if (m_fLocalTimer <= 0) {
                m_fLocalTimer = MENU_TRANSITION_TIME;
                m_bBlinkedOut = !m_bBlinkedOut;
            }

            // Handle inputs
            for (int p = 0; p < 4; p++) {
                if (InputManager.Singleton.IsButtonJustPressed(p, Buttons.Start)) {
                    this.PressedStart((ParisInputType)p);
                }
            }
            // Keyboard Start is ignored while either Alt key is held, so an Alt combination using
            // that key does not also start the game.
            if (InputManager.Singleton.IsKeyJustPressed(InputManager.KeyboardCfg.Start) && !InputManager.Singleton.IsKeyPressed(Keys.LeftAlt) && !InputManager.Singleton.IsKeyPressed(Keys.RightAlt)) {
                this.PressedStart(ParisInputType.Keyboard);
            }
        }
        public override void Uninit() {
            base.Uninit();
        }
        public override void Render() {
            base.Render();
            Renderer R = Renderer.Singleton;
            R.DrawTexture(m_logoTxt, Vector2.Zero, Vector2.Zero, Vector2.Zero, Vector2.Zero, Color.White);
            if (!m_bBlinkedOut) {
                R.DrawTextAligned((int)Language.Character.Regular_384, TITLESCREEN_PRESSSTART_POS,
                    TITLESCREEN_PRESSSTART_TXT, new Color(40, 162, 177, 255), Renderer.Alignment.Center);
            }
        }
        /// <summary>
        /// Registers the device as a player and forces the prompt visible; the context switch
        /// itself waits for the next Tick.
        /// </summary>
        private void PressedStart(ParisInputType i_inputType) {
            PlayerManager.Singleton.AddPlayer(i_inputType);
            m_bBlinkedOut = false;
            m_bRequestStart = true;
        }
    }
}
