/*
 * A breakable object whose dead state defers to BreakableObject's handler, with a player lookup
 * added on the tick where the death finishes. It exposes one global, editor-visible integer
 * property.
 */
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Scene;
using Paris.System.FSM;

namespace Paris.Game.Actor.Objects
{
    /// <summary>A warning is triggered</summary>
    internal class SecurityDevice : BreakableObject
    {
        /// <summary>
        /// Danger level decreased when warning is triggered.
        /// </summary>
        [Category("Class"), Description("Amount of danger level addded when warning is triggered."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        public virtual int DangerLevelDecrease { get; set; }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        // Enter defers entirely to BreakableObject, which disables the body, plays
                        // the dead animation when there is one and may start a timed explosion.
                        base.StateDead(stateStep, deltaTime);
                        break;
                    }
                case FSM.StateStep.Tick:
                    {
                        if (!this.dead)
                        {
                            if (this.explosion == null || this.explosion.Active == false)
                            {
                                // Runs only on the tick where the explosion is absent or finished
                                // and dead is still false; a last hit by a non-player falls back
                                // to the first spawned player.
                                Player player = this.lastHitOwner as Player;
                                PlayerSpawner playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
                                if ((player == null) && (playerSpawner != null) && (Scene2d.Active != null) && playerSpawner.Players.Count > 0)
                                {
                                    player = playerSpawner.Players[0]; //Give the points to the host
                                }
                            }
                        }


                        // Called on every tick after the lookup; on that same tick the base plays
                        // the death sound, may spawn debris and sets dead, so the lookup never
                        // repeats.
                        base.StateDead(stateStep, deltaTime);

                        break;
                    }
                case FSM.StateStep.Exit:
                    {
                        base.StateDead(stateStep, deltaTime);
                        break;
                    }
            }
        }
    }
}
