/*
 * Spawns pooled debris particles that fly off with a random impulse and play one animation picked
 * at random from an index range for their material. The static Spawn overloads take an instance
 * from the object pool, either at one position or at a random point of a rectangle for each piece.
 * They set Material and then call Throw. Throw must run after Material is set, because it looks up
 * the range in a static table. The first constructor call fills that table, and every instance
 * shares it.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using Paris.Engine.Scene;

namespace Paris.Game.Actor
{
    public class DebrisFX : GameFX
    {
        #region Data
        public enum Materials
        {
            Bricks,
            Metal,
            Wood,
            Rock,
            MaterialCrate,
            SupplyCrate,
            RockBlock,
            Glass,
        }

        /// <summary>
        /// Lower and upper animation indices bounding the random animation pick for one material.
        /// </summary>
        private struct AnimRange
        {
            public int First;
            public int Last;
        }

        // Project path
        public static readonly string DEBRIS_PROJECT_PATH = @"FX\Debris";

        // Animations
        private static Dictionary<Materials, AnimRange> msAnims;
        #endregion

        #region Properties
        /// <summary>
        /// DebrisFX kind evolve animations types
        /// </summary>
        public Materials Material { get; set; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Default constructor
        /// </summary>
        public DebrisFX()
        {
            // Default material metal
            this.Material = Materials.Metal;
            // The table is built only once. Throw indexes it with Material, so every enum member
            // needs an entry here or that lookup throws KeyNotFoundException.
            if (msAnims == null)
            {
                msAnims = new Dictionary<Materials, AnimRange>();
                // The ranges follow the animation set, not enum order. For example, Rock uses 23
                // to 25 while RockBlock uses 14 to 16.
                msAnims.Add(Materials.Bricks, new AnimRange() { First = 0, Last = 3 });
                msAnims.Add(Materials.Metal, new AnimRange() { First = 4, Last = 10 });
                msAnims.Add(Materials.Wood, new AnimRange() { First = 11, Last = 13 });
                msAnims.Add(Materials.Rock, new AnimRange() { First = 23, Last = 25 });
                msAnims.Add(Materials.MaterialCrate, new AnimRange() { First = 17, Last = 19 });
                msAnims.Add(Materials.SupplyCrate, new AnimRange() { First = 20, Last = 22 });
                msAnims.Add(Materials.RockBlock, new AnimRange() { First = 14, Last = 16 });
                msAnims.Add(Materials.Glass, new AnimRange() { First = 26, Last = 29 });

            }
        }

        /// <summary>
        /// Spawns debris at random points of a zone
        /// </summary>
        public static void Spawn(Materials material, int count, float impulse, Rectangle zone, Vector3 direction, float angleSpread)
        {
            // Each piece gets its own random point inside zone. A count of zero or less spawns
            // nothing.
            for (int i = 0; i < count; i++)
            {
                Vector3 position = ParisMath.ToVector3(ParisMath.GetRandom(zone));
                Spawn(material, 1, impulse, position, direction, angleSpread);
            }
        }

        public static void Spawn(Materials material, int count, float impulse, Vector3 position, Vector3 direction, float angleSpread)
        {
            // Counts down to zero, so a count of zero or less spawns nothing.
            while (count > 0)
            {
                count--;
                var fx = GameObjectPoolManager.Singleton
                    .SpawnObject(DEBRIS_PROJECT_PATH, position, false, false)
                        as DebrisFX;

                fx.Material = material;
                // The throw direction is randomised within angleSpread around direction and then
                // scaled by impulse. Multiplying by Vector3.UnitX keeps only the X component, so
                // maxSpeed is the gravity cap plus horizontal speed. For example, localImpulse (3,
                // -5, 0) adds (3, 0, 0).
                Vector3 localImpulse = (ParisMath.GetRandom(direction, angleSpread) * impulse);
                Vector3 maxSpeed = Data.PlayerSettings.GRAVITY_MAX
                    + localImpulse * Vector3.UnitX;

                fx.Throw(localImpulse, maxSpeed);
            }
        }

        public override void Throw(Vector3 impulse, Vector3 maxSpeed)
        {
            // The base class applies the motion first. The animation is then chosen from the
            // current Material's range.
            base.Throw(impulse, maxSpeed);

            // Assigne animation
            this.Animator.CurrentAnimation
                = ParisMath.GetRandom(msAnims[Material].First, msAnims[Material].Last);
        }
        #endregion Methods
    }
}
