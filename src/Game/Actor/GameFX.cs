/*
 * Drives a pooled visual effect that can own a RigidBody, bounce on the playfield, time out and
 * flicker before it stops. Init creates the body when a collision box exists, and Reset restores
 * per-spawn counters and body state. Throw then gives the effect its velocity. Each Tick counts
 * down the movement delay and time limit, handles wall and floor bounces, and runs the fading
 * flicker. PostTick and PostCollision copy the body's position back to the effect. Types values
 * index FX_PROJECTS to pick the pool template for AllocateFX, Available and Spawn.
 */
using System.ComponentModel;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Physic;
using Paris.Engine.Effects;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Scene;
using Paris.Game.Data;
using Microsoft.Xna.Framework;
using NLog;

namespace Paris.Game.Actor
{
    public class GameFX : FX, IObjectWithBodyComponent
    {
        // NLog logging - http://nlog-project.org/wiki/Tutorials_ASP.NET
        static Logger log = LogManager.GetCurrentClassLogger();

        // Falling speed factor that tell if the GameFX must stop bouncing.
        private const float BOUNCING_MIN_SPEED = -5f;

        /// <summary>
        /// Rectangle.Empty means no body is created, so the effect does not move physically.
        /// </summary>
        private Rectangle collisionBox = Rectangle.Empty;
        /// <summary>
        /// -1 is the marker for no override, and GetRenderPriority falls back to the base value.
        /// </summary>
        private float renderPriority = -1f;

        // Current bounce count
        protected int currentBounceCount = 0;
        // Time left before stop the explosion
        // < 0 means infinite
        private float timeRemaining = 0.0f;
        /// <summary>
        /// This is counted down every Tick and never clamped. Movement starts once it reaches zero.
        /// </summary>
        private float movementDelayTimer;
        /// <summary>
        /// Largest Y speed seen since the last floor bounce. It is scaled into the rebound and then
        /// cleared.
        /// </summary>
        private float reboundSpeed = 0.0f;

        /// <summary>
        /// Flicker time left, starting at FlashDuration.
        /// </summary>
        private float timer;
        /// <summary>
        /// Set when the time limit runs out or the last bounce lands, and it starts the flicker
        /// countdown.
        /// </summary>
        private bool isFlashing;

        /// <summary>
        /// State if the GameFX need to have a PhysicBody.
        /// </summary>
        public RigidBody BodyComponent
        {
            get;
            set;
        }

        [Description("Bounce percentage when hit the playfield")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FX)]
        public Vector2 BounceRatio { get; set; }

        [Description("Number of times allowed to bounce")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FX)]
        public int MaxBounceTimes { get; set; }

        [Description("Amount of time before stopping the effect")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FX)]
        public float TimeLimit { get; set; }

        public override Vector3 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                // The body is moved along with the effect, so teleporting a pooled instance also
                // moves its physics.
                base.Position = value;

                if (BodyComponent != null)
                {
                    BodyComponent.Position = Position;
                }
            }
        }

        public override bool Active
        {
            get
            {
                return base.Active;
            }

            set
            {
                base.Active = value;

                if (BodyComponent != null)
                {
                    // Deactivating the effect also stops its body from simulating.
                    BodyComponent.Enabled = value;
                }
            }
        }

        [Description("Collision box")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FX)]
        [Category("Class")]
        public Rectangle CollisionBox
        {
            get
            {
                return collisionBox;
            }

            set
            {
                collisionBox = value;

                // In the editor, the body is created as soon as a non-empty box is set. At runtime
                // a body is only created in Init, so the box must be set before Init.
                if (ContextManager.Singleton != null && ContextManager.Singleton.EditorMode)
                {
                    // create the body if needed
                    CreateBody();
                }

                if (BodyComponent != null)
                {
                    // set the new value
                    BodyComponent.CollisionRect = value;
                }
            }
        }

        [Category("Class")]
        [Description("Tell if gravity applies to this FX.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FX)]
        public bool HasGravity { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FX)]
        [Category("Class")]
        [Description("Tell if the game FX need to collide with playfield.")]
        public bool IsCollidingWithPlayfield { get; set; }

        [Description("How long to wait before movement is applied.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FX)]
        [Category("Class")]
        public float MovementDelay { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FX)]
        [Description("How much normal gravity need to be applied to the GameFX.")]
        public float GravityFactor { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FX)]
        [Category("Class")]
        [Description("Flash the animation when finishing.")]
        public bool FlashOnStop { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FX)]
        [Category("Class")]
        [Description("Time during which the .")]
        public float FlashDuration { get; set; }

        /// <summary>
        /// Each value is used as an index into FX_PROJECTS, so the two must stay in the same order.
        /// </summary>
        public enum Types
        {
            Explosion = 0,
        }

        private static readonly string[] FX_PROJECTS =
        {
            "FX\\ExplosionFX",
        };

        protected virtual bool CanFlipAnimator
        {
            get
            {
                return true;
            }
        }

        public GameFX()
        {
            BounceRatio = 0.5f * Vector2.One;
            GravityFactor = 1.0f;
            HasGravity = false;
            IsCollidingWithPlayfield = false;
            MaxBounceTimes = 0;
            TimeLimit = 10.0f;
            MovementDelay = 0.0f;

            FlashOnStop = false;
            FlashDuration = 0.0f;
        }

        /// <summary>
        /// Allocate FX in GameObjectPool.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="count"></param>
        public static void AllocateFX(Types type, int count)
        {
            GameObjectPoolManager.Singleton.AddPool(FX_PROJECTS[(int)type], count);
        }

        /// <summary>
        /// Return if the requested GameFX is available in the pool.
        /// </summary>
        /// <param name="type">type of the GameFX</param>
        /// <returns>if the GameFX is available</returns>
        public static bool Available(Types type)
        {
            return GameObjectPoolManager.Singleton.ObjectAvailable(FX_PROJECTS[(int)type]);
        }

        /// <summary>
        /// Spawn a GameFX at a specific location.
        /// </summary>
        /// <param name="type">type of the GameFX</param>
        /// <param name="position">position of the GameFX</param>
        /// <returns>the GameFX</returns>
        public static GameFX Spawn(Types type, Vector3 position)
        {
            return GameObjectPoolManager.Singleton.SpawnObject(FX_PROJECTS[(int)type], position, false, false) as GameFX;
        }

        public static GameFX Spawn(Types type, Rectangle box1, Rectangle box2)
        {
            // The effect spawns at a random point inside the overlap of the two boxes.
            Rectangle rect = Rectangle.Intersect(box1, box2);

            return Spawn(type, ParisMath.ToVector3(ParisMath.GetRandom(rect)));
        }

        public override Rectangle GetAttackBox()
        {
            return Animator.GetAttackBox();
        }

        #region GameObject 
        public override void Init()
        {
            base.Init();

            // The body is only created here at runtime, and only when CollisionBox is non-empty.
            CreateBody();
        }

        public override void Reset()
        {
            base.Reset();

            isFlashing = false;
            // The bounce countdown restarts from MaxBounceTimes on each reuse from the pool.
            currentBounceCount = MaxBounceTimes;
            movementDelayTimer = MovementDelay;

            if (BodyComponent != null)
            {
                BodyComponent.Reset();
                BodyComponent.Enabled = true;
                BodyComponent.FallThru = false;
                BodyComponent.Position = Position;
                // With a positive MovementDelay, the body stays still until Tick counts the delay
                // down.
                BodyComponent.Displacement.Enabled = movementDelayTimer <= 0.0f;
                BodyComponent.Displacement.Speed = Vector3.Zero;
            }

            renderPriority = -1f;
            reboundSpeed = 0.0f;
            timer = FlashDuration;
            timeRemaining = TimeLimit;

            Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;

            // With neither flag set, neither the time limit nor the bounce end stops the effect.
            // Only a finished animation can stop it.
            if(!FlashOnStop && !DieOnFinish)
                log.Warn("GameFX doesn't die when animation is done and doesn't die when finished, this will probably result in a GameFX that will never disappear.");
        }

        public virtual void Throw(Vector3 impulse, Vector3 maxSpeed)
        {
            if (BodyComponent != null)
            {
                BodyComponent.Displacement.Speed = impulse;
                BodyComponent.Displacement.MaxSpeed = maxSpeed;

                if (HasGravity)
                {
                    // With gravity, only the X limit of maxSpeed is kept, and the other limits
                    // come from GRAVITY_MAX scaled by GravityFactor. For example, with
                    // GravityFactor 0.5 and maxSpeed (300, 50, 0), the limit becomes (300, 0, 0)
                    // plus half of GRAVITY_MAX.
                    Vector3 originalMaxSpeed = BodyComponent.Displacement.MaxSpeed * Vector3.UnitX;
                    this.reboundSpeed = 0.0f;
                    BodyComponent.Displacement.MaxSpeed = originalMaxSpeed + PlayerSettings.GRAVITY_MAX * GravityFactor;
                    BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL * GravityFactor;
                }
            }
        }

        protected virtual void CreateBody()
        {
            // A body is only built when there is a box and no body yet, so repeated calls from the
            // editor setter reuse the first body.
            if (!CollisionBox.IsEmpty && BodyComponent == null)
            {
                BodyComponent = new RigidBody(this, CollisionBox);
                BodyComponent.Position = Position;

                // IsCollidingWithPlayfield is read only here, so changing it after the body exists
                // has no effect on collisions.
                if (IsCollidingWithPlayfield)
                {
                    BodyComponent.CollideWith = CollisionMask.Playfield;
                    BodyComponent.CollideWithTiles = PlayfieldMask.Full;
                }
            }
        }

        public override void Uninit()
        {
            base.Uninit();

            if (BodyComponent != null)
            {
                // The body is destroyed and cleared so a later Init can build a fresh one.
                BodyComponent.Destroy();
                BodyComponent = null;
            }
        }

        /// <summary>
        /// Used for the death debris
        /// </summary>
        /// <param name="priority"></param>
        public void SetPriorityOverride(float priority)
        {
            renderPriority = priority;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            movementDelayTimer -= deltaTime;

            if (movementDelayTimer <= 0.0f && BodyComponent != null)
            {
                BodyComponent.Displacement.Enabled = true;
            }

            // A negative TimeLimit skips this block, which makes the lifetime infinite. Once the
            // countdown goes below zero the block also stops running, so the expiry logic fires
            // once.
            if (timeRemaining >= 0)
            {
                timeRemaining -= deltaTime;

                if (timeRemaining <= 0)
                {
                    isFlashing = true;
                    // With FlashOnStop and without DieOnFinish, expiry only starts the flicker,
                    // and the flicker countdown below stops the effect.
                    if (!FlashOnStop || DieOnFinish)
                    {
                        Stop();
                    }
                }
            }

            if (BodyComponent != null)
            {
                // This keeps the peak positive Y speed, which is used to size the next floor
                // rebound.
                if (BodyComponent.Displacement.Speed.Y > this.reboundSpeed)
                {
                    this.reboundSpeed = BodyComponent.Displacement.Speed.Y;
                }

                #region GameFX/Playfield collision
                if (BodyComponent.Displacement.Enabled && HasGravity && IsCollidingWithPlayfield)
                {
                    // The sprite faces the direction of horizontal travel. Subclasses can turn
                    // this off through CanFlipAnimator.
                    if (BodyComponent.Displacement.Speed.X != 0 && CanFlipAnimator)
                    {
                        Animator.HorizontalFlipped = BodyComponent.Displacement.Speed.X > 0;
                    }

                    // Wall hits are checked first. Because of the else, a floor hit in the same
                    // tick is not handled until a later tick.
                    if (BodyComponent.HasCollidedWithPlayfieldOnX)
                    {
                        // This adds up to about ±5% jitter to the ratio. With BounceRatio.X 0.5
                        // and MaxSpeed.X 300, the new X speed is near -150.
                        float bounceRatioX = ParisMath.GetRandom(-5, 5) / 100f;
                        bounceRatioX = BounceRatio.X * bounceRatioX + BounceRatio.X;

                        Vector3 impulse = BodyComponent.Displacement.MaxSpeed;
                        impulse.X *= -bounceRatioX;
                        // Vertical speed is kept, so a wall hit does not interrupt a fall.
                        impulse.Y = BodyComponent.Displacement.Speed.Y;

                        // The new reversed X speed becomes the X limit, and the vertical limits
                        // are set again from gravity.
                        Vector3 originalMaxSpeed = Vector3.UnitX * impulse.X;

                        BodyComponent.Displacement.Speed = impulse;
                        BodyComponent.Displacement.MaxSpeed = originalMaxSpeed + PlayerSettings.GRAVITY_MAX * GravityFactor;
                    }
                    else if (BodyComponent.HasCollidedWithPlayfieldOnY)
                    {
                        --currentBounceCount;

                        // With MaxBounceTimes 0, the first floor hit brings the count to -1 and
                        // ends the bouncing at once.
                        if (currentBounceCount <= 0)
                        {
                            Animator.Paused = true;
                            isFlashing = true;

                            if (!FlashOnStop || DieOnFinish)
                            {
                                Stop();
                            }
                        }
                        else
                        {
                            // The peak fall speed is scaled by the jittered BounceRatio.Y. For
                            // example, a peak of 400 with ratio 0.5 gives a rebound of about 200.
                            float bounceRatioY = ParisMath.GetRandom(-5, 5) / 100f;
                            bounceRatioY = BounceRatio.Y * bounceRatioY + BounceRatio.Y;
                            reboundSpeed *= bounceRatioY;

                            Vector3 newSpeed = BodyComponent.Displacement.MaxSpeed;
                            // Horizontal speed shrinks by BounceRatio.X on each floor bounce,
                            // without jitter.
                            newSpeed.X *= BounceRatio.X;
                            // The rebound goes in the opposite direction to the recorded fall. Max
                            // limits its size to GRAVITY_MAX.Y, because it picks the value closer
                            // to zero.
                            newSpeed.Y = MathHelper.Max(-reboundSpeed, -PlayerSettings.GRAVITY_MAX.Y);

                            Vector3 originalMaxSpeed = Vector3.UnitX * newSpeed.X;

                            BodyComponent.Displacement.Speed = newSpeed;
                            BodyComponent.Displacement.MaxSpeed = originalMaxSpeed + PlayerSettings.GRAVITY_MAX * GravityFactor;

                            // This is cleared so the next bounce measures a fresh peak.
                            this.reboundSpeed = 0.0f;
                        }
                    }
                }
                #endregion
            }

            if (FlashOnStop)
            {
                if (isFlashing)
                {
                    timer -= deltaTime;

                    if (Animator.BlinkType != AnimatedObject2d.BlinkTypes.FlickeringFading)
                    {
                        Animator.BlinkType = AnimatedObject2d.BlinkTypes.FlickeringFading;
                    }

                    // Blink time shrinks in step with the time left, so the flicker speeds up.
                    // With FlashDuration 1 and 0.5 s left, BlinkTime is 0.075.
                    Animator.BlinkTime = 0.15f * timer / FlashDuration;
                    if (timer < 0f)
                    {
                        Stop();
                        // The return skips any further work on a stopped effect.
                        return;
                    }
                }
            }
            else if (Animator.Finished)
            { // The animation has finished playing, so stop the explosion
                Stop();
            }
        }

        public override void PostTick(float deltaTime)
        {
            base.PostTick(deltaTime);

            if (BodyComponent != null)
            {
                // The simulated position is copied back through the Position setter, so the
                // effect's position matches its body after each physics step.
                Position = BodyComponent.Position;
            }
        }

        public override float GetRenderPriority()
        {
            // A priority set by SetPriorityOverride is used until Reset clears it to -1.
            if (renderPriority != -1f)
                return renderPriority;
            return base.GetRenderPriority();
        }

        public override void PostCollision(RigidBody contact)
        {
            base.PostCollision(contact);
            Position = BodyComponent.Position;
        }

        /// <summary>
        /// Don't return a rect of size 0. Editor doesn't draw them. And the user can't
        /// select there in the editor.
        /// </summary>
        /// <returns></returns>
        public override Rectangle GetSelectionZone()
        {
            Rectangle rect = Animator.GetCurrentFrameRect(true);
            // Frames that are 2 pixels wide or narrower are widened to 10 by 10 at the same
            // origin.
            if (rect.Width <= 2)
            {
                rect.Width = 10;
                rect.Height = 10;
            }
            return rect;
        }

        #endregion
    }
}
