/*
 * A rectangle placed in a level that deals RawDamage as normal damage to whatever enters it. The
 * attack box is Zone offset by the object's position. Each PostTick asks the player spawner
 * whether the object's sector is within player reach. When the answer changes, the new state is
 * stored and the object is invalidated in the collision manager. While out of reach, the box type
 * is None and, outside the editor, the box is empty.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Damage;

namespace Paris.Game.Actor.Objects
{
    public class HazardZone : GameObject2d
    {
        #region Public Members
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [global::System.ComponentModel.Category("Instance")]
        [global::System.ComponentModel.Description("Zone to inflict damage")]
        public Rectangle Zone { get; set; }


        [global::System.ComponentModel.Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [global::System.ComponentModel.Description("Raw Damage")]
        public float RawDamage { get; set; }
        #endregion


        private bool mWasInReach;

        public HazardZone()
        {
            this.RawDamage = 10;
            // The default is a 20 by 20 box centred on the object.
            this.Zone = new Rectangle(-10, -10, 20, 20);
        }

        #region Public methodes
        public override void Reset()
        {
            base.Reset();
            // Starts in reach. If the spawner disagrees, the first PostTick flips the state and
            // invalidates the object.
            this.mWasInReach = true;
            // Rebuilt on each Reset from RawDamage, so a changed RawDamage applies from the next
            // Reset.
            this.attackBoxDmgInfo = new DamageInfo(this, this.RawDamage, DamageType.Normal);
        }

        public override void PostTick(float deltaTime)
        {
            base.PostTick(deltaTime);
            PlayerSpawner spawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
            bool newReachState = spawner.IsObjectInPlayerReach(this.sectorPos) ;
            
            if (newReachState != this.mWasInReach)
            {
                this.mWasInReach = newReachState;
                // Invalidating makes the collision manager read the new box type and box.
                Scene2d.Active.CollisionManager.InvalidateGameObject(this);
            }
        }

        #region AttackBox
        public override CollisionMask GetAttackBoxType()
        {
            if (!this.mWasInReach)
            {
                return CollisionMask.None;
            }

            return CollisionMask.Hazard | CollisionMask.IgnoreCollision;
        }

        public override Rectangle GetAttackBox()
        {
            // In the editor the box is always returned so that RenderEditor can draw it.
            if (!ContextManager.Singleton.EditorMode
                && !mWasInReach)
            {
                return Rectangle.Empty;
            }

            Vector2 pos = this.Position2D;
            Rectangle rect = this.Zone;
            // Position is truncated to whole pixels. For example, position (100.7, 50.2) with Zone
            // (-10, -10, 20, 20) gives (90, 40, 20, 20).
            rect.X += (int)pos.X;
            rect.Y += (int)pos.Y;
            return rect;
        }

        public override void AttackBoxCollided(GameObject2d attackee)
        {
            base.AttackBoxCollided(attackee);

            // Refresh damage infos
            // Some objects does not modify dmgInfos (such as Projectile)
            // We need to refresh them here
            this.attackBoxDmgInfo.RefreshID();
        }
        #endregion

        #region Editor
        public override string GetEditorTexture()
        {
            return "Editor\\Objects\\Hazard";
        }

        public override void RenderEditor()
        {
            base.RenderEditor();

            if (this.Selected)
            {
                // Render attack box
                Renderer r = Renderer.Singleton;
                Rectangle rect = GetAttackBox();
                r.DrawRectangle(rect, Color.Red);
            }
        }
        #endregion
        #endregion 
    }
}
