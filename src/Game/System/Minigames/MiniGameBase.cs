using Paris.System.Input;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.System;
using Paris.Game.Controller;
using Paris.Engine.Graphics;
using Microsoft.Xna.Framework;
using Paris.System.FSM;
using Paris.Engine.Graphics.Animations;
using Paris.Engine;

namespace Paris.Game.System.Minigames {
    /// <summary>
    /// A minigame base 
    /// 
    /// Logic is here
    ///     Reset() - Call this to start a fresh game
    ///     Tick() - Call this once a frame to do your game logic
    /// 
    /// Rendering is here
    ///     Render() - If YOU want, you can call this pass through our Render function to render the minigame
    /// </summary>
    public class MiniGameBase {
        private FSM fsm = new FSM();

        /// <summary>
        /// Init registers the states once. Reset does not, so Init must run before the first Reset
        /// or Tick.
        /// </summary>
        public virtual void Init() {
            AddStates();
        }

        protected virtual void AddStates() {

        }

        public virtual void Reset() {
            
        }

        /// <summary>
        /// Returns true only when a derived game reports it is won. The base never finishes.
        /// </summary>
        public virtual bool Tick(float deltaTime) {
            fsm.Tick(deltaTime);

            return false;
        }

        public virtual void Render() {
            fsm.Render();
        }
    }

}
