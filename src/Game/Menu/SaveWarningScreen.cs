/*
 * Shows the save-warning menu asset, then moves on to TerminusContext after six seconds or as soon
 * as any input arrives, whichever comes first.
 */
using Paris.Engine.Context;
using Paris.Game.Menu.Control;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Messaging;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.System.Localisation;
using Paris.Engine.System;
using Microsoft.Xna.Framework;
using Paris.System.Input;
using Paris.Engine.Menu.Control;
using Paris.Game.System;
using Paris.Engine.System.Achievements;

namespace Paris.Game.Menu {
    public class SaveWarningScreen : MenuBase {
        //--------------------------------------------------------------------------------
        // Constants
        //--------------------------------------------------------------------------------
        /// <summary>Game menu: "Menu\Project\SaveWarning"</summary>
        private const string GAME_MENU = "Menu\\Project\\SaveWarning";

        /// <summary>
        /// Seconds left before leaving. Tick counts it down and nothing resets it.
        /// </summary>
        private float localTimer = 6f;
        
        //--------------------------------------------------------------------------------
        // Functions
        //--------------------------------------------------------------------------------
        public SaveWarningScreen() : base(MenuButtons.None, "") { }

        /// <summary>
        /// The menu content must be loaded before base.Init runs, since base initialisation works
        /// on this.menu.
        /// </summary>
        public override void Init() {
            // Load up the menu
            this.menu = ContextManager.Singleton.LoadContent<GameMenu>(GAME_MENU);
            
            // Do the rest of the init
            // This will set the game objects for the base's game object controller (menu.SetGameObjects)
            base.Init();
        }
        /// <summary>
        /// Example: at 60 frames a second the timer reaches zero after about 360 ticks, and any
        /// press skips the wait. The condition then stays true on every later tick.
        /// </summary>
        public override void Tick(float deltaTime) {
            base.Tick(deltaTime);

            localTimer -= deltaTime;
            if (localTimer <= 0.0f || InputManager.Singleton.SomeonePressedSomething()) {
                // Bring up the main menu
                ContextManager.Singleton.SwitchToContext("Paris.Game.TerminusContext",
                    MENU_TRANSITION_TIME, Color.Black);
            }
        }
    }
}
