/*
 * An animated object that deals fixed normal damage through the attack box authored in its
 * animation. Reset rebuilds the damage info from RawDamage, so a changed RawDamage applies from
 * the next Reset. The attack box is typed as Hazard and IgnoreCollision. After every collision the
 * damage ID is refreshed.
 */
using Paris.Damage;
using Paris.Engine.Physic;
using Paris.Engine;
using Microsoft.Xna.Framework;
using System.ComponentModel;

namespace Paris.Game.Actor.Objects
{
    public class Hazard : Paris.Engine.GameObject.AnimatedGameObject
    {
        #region Private Members
        private float rawDamage = 10f;
        private float elementalDamage = 10f;
        #endregion 

        #region Public Constructor
        public Hazard()
        {
        }
        #endregion 

        #region Public Properties
        [Category("Class")]
        [Description("Raw Damage")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float RawDamage
        {
            get
            {
                return this.rawDamage;
            }
            set
            {
                this.rawDamage = value;
            }
        }
        #endregion

        #region Public methodes
        public override void Reset()
        {
            base.Reset();

            // Built here and not in the setter, so RawDamage is read only when the object resets.
            this.attackBoxDmgInfo = new DamageInfo(this, this.RawDamage, DamageType.Normal) ;
        }

        #region AttackBox
        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.Hazard | CollisionMask.IgnoreCollision;
        }

        public override Rectangle GetAttackBox()
        {
            // The box comes from the current animation frame, so it moves and changes with the
            // animation.
            return base.Animator.GetAttackBox();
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
        #endregion 
    }
}
