/*
 * Drives a timed chain of small explosions scattered over a rectangle, ending in a single big
 * explosion. SpawnWithTimer takes an instance from the pool, centres it on the rectangle and
 * stores the rectangle relative to that centre. It then sets the FSM to StateExplode, the only
 * state. On each tick that state counts the timer down and spawns Explosion GameFX at random
 * points of the zone, with gaps that shrink as time runs out. It alternates flags that choose the
 * animation and layering. At the end it spawns a BigExplosionFX at the zone centre, shakes the
 * camera and deactivates itself. When an overlay is set, the object follows the overlay and ends
 * at a given overlay frame instead of at the timer.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Paris.Engine;
using Paris.Engine.System;
using Paris.Engine.Graphics;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.Context;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Input;
using Paris.System.FSM;
using Paris.Damage;
using Paris.AnimationData;
using Paris.Game;
using Paris.Game.Controller;

namespace Paris.Game.Actor
{
    public class MegaBigExplosionFX : GameObject2d
    {
        #region Private Members
        private FSM fsm = new FSM();

        /// <summary>
        /// Toggled after every small explosion. A spawn made while this is true gets an ExA or ExB
        /// animation instead of the spawned default.
        /// </summary>
        private bool lastFxWasSmoke;
        private bool lastFxWasOver;

        private float timer;
        private float smallExplosionTimer;
        private AnimatedObject2d overlay;
        private int frametoEnd;

        private int deathSequenceId;

        /// <summary>
        /// Stored relative to Position. The Zone property turns it back into world space.
        /// </summary>
        private Rectangle zone;
        #endregion

        #region public propriety
        public Rectangle Zone
        {
            get
            {
                // For example, zone (-50, -20, 100, 40) with Position (300, 200) gives (250, 180,
                // 100, 40).
                return ParisMath.Offset(zone, Position);
            }
        }

        public float TimeToExplode { get; private set; }

        public BigExplosionFX.Patterns FinalExplosionPattern { get; private set; }

        public bool BloodExplosion { get; set; }

        public float RenderPriority { get; set; }

        public Vector3 Offset { get; set; }
        #endregion

        #region public methodes

        public MegaBigExplosionFX() : base()
        {
            this.BloodExplosion = false;
            this.TimeToExplode = 0;
            this.FinalExplosionPattern = BigExplosionFX.Patterns.Pattern1;
        }

        public static void AllocateInstances(int count)
        {
            // Fills the pool for this object and, with the same count, the BigExplosionFX pool
            // used for the final blast.
            GameObjectPoolManager.Singleton.AddPool("FX\\MegaBigExplosionFX", count);
            BigExplosionFX.AllocateInstances(count);
        }

        public static MegaBigExplosionFX SpawnWithTimer(Rectangle explosionZone, float time, BigExplosionFX.Patterns pattern)
        {
            MegaBigExplosionFX fx = GameObjectPoolManager.Singleton.SpawnObject("FX\\MegaBigExplosionFX", ParisMath.ToVector3(explosionZone.Center), false, false) as MegaBigExplosionFX;

            fx.Offset = Vector3.Zero;
            fx.Position = ParisMath.ToVector3(explosionZone.Center);
            // For example, explosionZone (200, 100, 80, 40) has centre (240, 120), so zone becomes
            // (-40, -20, 80, 40).
            fx.zone = ParisMath.Offset(explosionZone, -fx.Position2D);
            fx.TimeToExplode = time;
            fx.FinalExplosionPattern = pattern;
            fx.overlay = null;
            fx.frametoEnd = 0;
            fx.BloodExplosion = false;

            // Index 0 is StateExplode, the only state that Init registers.
            fx.fsm.SetState(0);
            return fx;
        }

        #region override
        public override void Init()
        {
            this.fsm.Init();
            // The state is registered only on the first Init, so a reused pooled instance does not
            // add StateExplode a second time.
            if (!this.Initialized)
            {
                this.fsm.AddState(new FSM.State(this.StateExplode));
            }

            // Reserves 10 Explosion effects for the small blasts spawned in StateExplode.
            GameFX.AllocateFX(GameFX.Types.Explosion, 10);

            base.Init();
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            this.fsm.Tick(deltaTime);
        }

        public override void Uninit()
        {
            base.Uninit();

            this.fsm.Uninit();
        }
        #endregion
        #endregion

        #region FSM state

        public void StateExplode(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    this.timer = this.TimeToExplode;
                    // Starting at zero makes the first Tick spawn a small explosion at once.
                    this.smallExplosionTimer = 0;

                    this.lastFxWasSmoke = false;
                    this.lastFxWasOver = false;
                break;
                case FSM.StateStep.Tick:
                    {
                        // With an overlay the countdown is frozen. The object tracks the overlay,
                        // and the overlay frame reaching frametoEnd decides the end.
                        bool useOverlay = this.overlay != null;
                        if (!useOverlay)
                        {
                            this.timer -= deltaTime;
                        }
                        else
                        {
                            base.Position2D = this.overlay.Position2D;
                        }
                        this.smallExplosionTimer -= deltaTime;

                        if (this.timer < 0f || (useOverlay && this.overlay.CurrentFrameID >= this.frametoEnd))
                        {
                            BigExplosionFX.Spawn(ParisMath.ToVector3(Zone.Center) + Offset, FinalExplosionPattern);
                            Scene2d.Active.ApplyGeneralCameraShakeInRange(base.Position2D, 800, new Vector2(0, 15), 0.7f);
                            // The final blast fires once. After that the object is inactive and
                            // drops its overlay reference.
                            this.Active = false;
                            this.overlay = null;
                        }
                        else
                        {
                            if (this.smallExplosionTimer < 0)
                            {
                                GameFX.Types fxType = GameFX.Types.Explosion;
                                // When no Explosion effect is free, nothing spawns and
                                // smallExplosionTimer stays negative, so the spawn is retried on
                                // the next tick.
                                if (GameFX.Available(fxType))
                                {
                                    Vector3 position = ParisMath.ToVector3(ParisMath.GetRandom(Zone)) + Offset;
                                    GameFX newFX = GameFX.Spawn(fxType, position);
                                    if (this.BloodExplosion)
                                    {
                                        // Blood takes precedence. Otherwise, only spawns made
                                        // after a smoke toggle get their animation replaced.
                                        newFX.Animator.CurrentAnimation = (int)ExplosionsAnimList.BloodExplosion;
                                    }
                                    else if (this.lastFxWasSmoke)
                                    {
                                        newFX.Animator.CurrentAnimation = ParisMath.GetRandom(0, 5) == 0 ? (int)ExplosionsAnimList.ExB : (int)ExplosionsAnimList.ExA;
                                    }

                                    if (overlay != null)
                                    {
                                        // Only with an overlay: the effect is drawn 0.05 above
                                        // RenderPriority when the previous spawn was smoke and not
                                        // over, otherwise 0.05 below. lastFxWasOver flips only
                                        // after smoke spawns.
                                        newFX.SetPriorityOverride(this.RenderPriority + (!this.lastFxWasOver && this.lastFxWasSmoke ? 0.05f : -0.05f));
                                        if (this.lastFxWasSmoke) 
                                        {
                                            this.lastFxWasOver = !this.lastFxWasOver; 
                                        }
                                    }
                                    Scene2d.Active.ApplyGeneralCameraShakeInRange(newFX.Position2D, 800, new Vector2(0, 2), 0.15f);
                                    // The next gap is the effect's animation time divided by 4,
                                    // scaled by the fraction of time left, with a floor of 0.1
                                    // seconds. For example, a timer of 1.5 out of 3 with
                                    // CurrentTimeInAnimation 0.8 gives 0.5 × 0.2 = 0.1.
                                    float framesDisplayed = newFX.Animator.CurrentTimeInAnimation / 4f;
                                    this.smallExplosionTimer = Math.Max(0.1f, this.timer / this.TimeToExplode * framesDisplayed);
                                    this.lastFxWasSmoke = !this.lastFxWasSmoke;
                                }
                            }
                        }
                    }
                    break;
            }
        }
        #endregion
    }
}
