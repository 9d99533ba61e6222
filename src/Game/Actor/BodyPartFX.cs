/*
 * Throws pooled body-part debris effects with a random launch and keeps each sprite matched to its
 * motion. Spawn takes an instance from the pool, sets its BodyPartDefinition and then calls Throw,
 * which reads that definition to pick the falling animation. Each Tick runs the inherited bounce
 * physics first, then spins the falling sprite until it settles and switches to the ground
 * animation.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Engine.Context;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Scene;
using Paris.Game.Data;

namespace Paris.Game.Actor
{
    public class BodyPartFX : GameFX
    {
        public static readonly string PROJECT_TEMPLATE = "FX\\BodyParts";
        public const float ROTATION_FRAME_DELAY = 0.1f;
        /// <summary>
        /// Seconds counted toward the next quarter turn. It is reset to zero on each turn, so
        /// leftover time is dropped and the spin runs slightly under ten turns per second.
        /// </summary>
        private float rotationTimer;

        public class BodyPartDefinition
        {
            public BodypartsAnimList FallingAnim { get; set; }
            public BodypartsAnimList GroundAnim { get; set; }

            public BodyPartDefinition()
            { }

            public BodyPartDefinition(BodypartsAnimList fallingAnim, BodypartsAnimList groundAnim)
            {
                FallingAnim = fallingAnim;
                GroundAnim = groundAnim;
            }
        }

        public BodyPartDefinition PartDefinition { get; set; }

        /// <summary>
        /// Spawn all BodyPart at the selected location.
        /// </summary>
        /// <param name="parts"></param>
        /// <param name="position"></param>
        public static void Spawn(List<BodyPartDefinition> parts, float minImpulse, float maxImpulse, Vector3 position, Vector3 direction, float angleSpread)
        {
            // A null list spawns nothing. Otherwise each entry gets its own random impulse and
            // angle.
            if (parts == null)
                return;

            for (int i = 0; i < parts.Count; ++i)
            {
                Spawn(parts[i], minImpulse, maxImpulse, position, direction, angleSpread);
            }
        }

        /// <summary>
        /// Spawn a BodyPart at the selected location.
        /// </summary>
        /// <param name="part">part to animate</param>
        /// <param name="position">spawn position</param>
        /// <returns></returns>
        public static BodyPartFX Spawn(BodyPartDefinition part, float minImpulse, float maxImpulse, Vector3 position, Vector3 direction, float angleSpread)
        {
            var bodyPart = GameObjectPoolManager.Singleton.SpawnObject(PROJECT_TEMPLATE, position, false, false) as BodyPartFX;

            // The impulse is picked uniformly between the two bounds: with min 100, max 200 and a
            // random value of 0.25, the impulse is 125.
            float impulse = ParisMath.GetRandom() * (maxImpulse - minImpulse) + minImpulse;
            float sign = (ParisMath.GetRandom() < 0.5) ? -1.0f : 1.0f;

            // The angle is offset from -PiOver2 by up to angleSpread, on a side chosen by sign.
            Vector3 speed = (ParisMath.Vector3FromAngle(-MathHelper.PiOver2 + sign * ParisMath.GetRandom() * angleSpread)) * impulse;
            // Multiplying by UnitX keeps only the X component, so the X limit equals the launch X
            // speed and the other limits come from GRAVITY_MAX.
            Vector3 maxSpeed = PlayerSettings.GRAVITY_MAX + speed * Vector3.UnitX;

            // This must be set before Throw, which reads FallingAnim.
            bodyPart.PartDefinition = part;
            bodyPart.Throw(speed, maxSpeed);

            return bodyPart;
        }

        public override void Throw(Vector3 impulse, Vector3 maxSpeed)
        {
            base.Throw(impulse, maxSpeed);

            Animator.CurrentAnimation = (int)PartDefinition.FallingAnim;
            Animator.Rotation = ParisMath.GetRandom(0, 3) * MathHelper.PiOver2;
            Animator.HorizontalFlipped = ParisMath.GetRandom() < 0.5;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            // The base Tick lowers currentBounceCount on each floor hit, so the part spins only
            // while bounces remain and its total speed is at least 50. At 60 fps the 0.1 s delay
            // is reached after about six frames.
            if (currentBounceCount > 0 && BodyComponent.Displacement.Speed.Length() >= 50.0f)
            {
                Animator.CurrentAnimation = (int)PartDefinition.FallingAnim;

                rotationTimer += deltaTime;
                if (rotationTimer >= ROTATION_FRAME_DELAY)
                {
                    Animator.Rotation += MathHelper.PiOver2;
                    rotationTimer = 0.0f;
                }
            }
            else
            {
                // A settled part is drawn unrotated with the ground animation.
                Animator.Rotation = 0;
                Animator.CurrentAnimation = (int)PartDefinition.GroundAnim;
            }
        }
    }
}
