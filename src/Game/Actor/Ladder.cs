using System;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Physic;
using Paris.Damage;
using Paris.Game.Data;


namespace Paris.Game.Actor
{
    /// <summary>
    /// A class to represent ladder object
    /// </summary>
    public class Ladder : Trigger
    {
        /// <summary>
        /// Bottom y position relative to its zone
        /// </summary>
        public float Bottom
        {
            get
            {
                // World Y of the zone's bottom edge. Zone is relative to Position.
                return this.Position.Y + this.Zone.Bottom;
            }
        }

        /// <summary>
        /// Top y position relative to its zone
        /// </summary>
        public float Top
        {
            get
            {
                return this.Position.Y + this.Zone.Y;
            }
        }

        /// <summary>
        /// Center x position relative to its zone
        /// </summary>
        public float Center
        {
            get
            {
                return this.Position.X + this.Zone.X + this.Zone.Width * 0.5f;
            }
        }
        
        /// <summary>
        /// Initialize everything relative to the ladder box
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Modify ladder collision box to fit the actor
            // I add 1 pixel to height to avoid character collision with a top hole                                            
            this.BodyComponent.CollisionType = CollisionMask.Helper;
            // The ladder is a Helper box that collides with nothing itself.
            this.BodyComponent.CollideWith = CollisionMask.None;
            Rectangle rect = this.BodyComponent.CollisionRect;
            // Moving Y up 1 and adding 1 to Height keeps the bottom edge fixed. (0, 0, 32, 100)
            // becomes (0, -1, 32, 101), with the bottom still at 100.
            rect.Y--;
            rect.Height++;
            this.BodyComponent.CollisionRect = rect;
        }

        public override string GetEditorTexture()
        {
            return "Editor\\Objects\\Ladder";
        }

        public float GetActorPosition(Actor2d i_actor)
        {
            float actorTop = Top + i_actor.CollisionBox.Height;
            float diff = i_actor.Position.Y - actorTop;

            // Gives 1 when the actor's Y is Top plus its box height, and 0 when Y reaches Bottom.
            // With Top 100, box 20, zone height 120: Y 120 gives 1, Y 170 gives 0.5, Y 220 gives
            // 0. Zone height must exceed the box height.
            return 1 - diff / (this.Zone.Height - i_actor.CollisionBox.Height);
        }

        public float GetLoopPosition(Actor2d i_actor)
        {
            float diff = Bottom - i_actor.Position.Y;

            // Fraction of a loop cycle, measured from the bottom, in [0, 1). With a loop size of
            // 32, diff 40 gives 8 / 32 = 0.25. Abs makes positions below Bottom positive too.
            return Math.Abs((diff) % PlayerSettings.LADDER_LOOP_SIZE) / PlayerSettings.LADDER_LOOP_SIZE;
        }

        private static readonly TileLayer.SnapMode[] msSnapModes = new TileLayer.SnapMode[] { TileLayer.SnapMode.Left, TileLayer.SnapMode.Right, };
        public override TileLayer.SnapMode[] GetSnapMode()
        {
            // The same static array is returned to every caller and shared by all ladders.
            return msSnapModes;
        }

    }
}
