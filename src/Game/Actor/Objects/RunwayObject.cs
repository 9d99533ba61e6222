using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;

namespace Paris.Game.Actor.Objects
{
    /// <summary>
    /// An object on the road: it scrolls towards the bus at the bus's speed and is hit when the bus reaches it.
    /// </summary>
    public class RunwayObject : Actor2d
    {
        /// <summary>Scroll speed, in pixels per second for each km/h of the bus.</summary>
        public const float PIXELS_PER_KMH = 4.0f;

        ///<summary>Weight of the crash when the bus hits this object; 0: no crash.</summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyClass)]
        [global::System.ComponentModel.Category("Class")]
        public float Weight { get; set; }

        /// <summary>
        /// Hit by the bus: crashes it by Weight and leaves the road.
        /// </summary>
        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            Bus bus = hurtFrom as Bus;
            if (!Active || bus == null)
            {
                return false;
            }
            if (Weight > 0)
            {
                bus.Crash(Weight);
            }
            Active = false;
            return true;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            Position -= new Vector3(GameInfo.Singleton.Speed * PIXELS_PER_KMH * deltaTime, 0, 0);
            if (Position.X < -Bus.LENGTH)
            {
                Active = false;
            }
        }
    }
}
