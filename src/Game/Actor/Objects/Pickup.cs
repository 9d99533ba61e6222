using Microsoft.Xna.Framework;
using Paris;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;    
using Paris.Game.Data;
using Paris.Engine.Messaging;

namespace Paris.Game.Actor.Objects
{
    public class Pickup : RunwayObject
    {
        ///<summary>Amount of fuel to add.</summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyClass)]        
        [global::System.ComponentModel.Category("Class")]
        public float Fuel { get; set; }

        ///<summary>Forward speed incrementation/decrementation .</summary> 
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyClass)]        
        [global::System.ComponentModel.Category("Class")]
        public float SpeedImpact { get; set; }

        /// <summary>
        /// Implements the GetVulnerabilityType method.
        /// </summary>
        public override CollisionMask GetVulnerabilityType()
        {
            // Matches what MeleeWeapon collides with, so a melee swing can collect this pickup.
            return CollisionMask.Special;
        }

        /// <summary>
        /// Gets called when the player hit this object.
        /// </summary>
        /// <param name="hurtFrom">The object that caused the damage.</param>
        /// <param name="dmg">Contains information about the inflicted damage.</param>
        /// <returns>True if damage was taken.</returns>
        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            // Fuel and SpeedImpact are added to the shared GameInfo only when the base class
            // accepts the hit. A negative value subtracts.
            if (base.DoDamage(hurtFrom, dmg))
            {                
                GameInfo.Singleton.Fuel += Fuel;
                GameInfo.Singleton.Speed += SpeedImpact;
                // Deactivated so the bonus is granted only once.
                this.Active = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Processes object behavior and physics.
        /// </summary>
        public override void Tick(float deltaTime)
        {                        
            base.Tick(deltaTime);                        
        }
    }
}
