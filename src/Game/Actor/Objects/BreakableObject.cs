using System;
using System.ComponentModel;
using System.IO;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Data;
using Paris.System.FSM;

namespace Paris.Game.Actor.Objects
{
    /// <summary>Breakable object</summary>
    public class BreakableObject : Character
    {
        /// <summary>
        /// Values are cast to byte for both the FSM state and the animation index, so Idle must
        /// stay 0 and Dead 1.
        /// </summary>
        private enum AnimationStates : int
        {
            /// <summary>Normal state</summary>
            Idle,
            /// <summary>Dead state</summary>
            Dead,
        }

        /// <summary>path to the minimap icon sprite</summary>
        private const string MINIMAP_ICON = "2d" + Animation.FsSeparator + "Animations" + Animation.FsSeparator + "Menu" + Animation.FsSeparator + "ObjectiveMapIcon" + Animation.FsSeparator + "Objectivemapicon";
        /// <summary>path to the minimap icon sprite</summary>
        private const string MINIMAP_SUPPLY_ICON = "2d" + Animation.FsSeparator + "Animations" + Animation.FsSeparator + "Menu" + Animation.FsSeparator + "ItemMapIcon" + Animation.FsSeparator + "Itemmapicon";

        #region Attributes

        /// <summary>
        /// Type of breakable the object is
        /// </summary>
        [Category("Class"), Description("Type of breakable object"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        public BreakableObjectType BreakableType { get; set; }
        
        /// <summary>
        /// Only read by RenderMinimap, which draws the objective icon for this object.
        /// </summary>
        public bool IsMissionObjective { get; set; }
        /// <summary>
        /// Type of destruction FX
        /// </summary>
        [Category("Class"), Description("Debris material type to spawn when destroying the object."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        public DebrisFX.Materials Material{ get; set; }
        /// <summary>
        /// Explosion pattern
        /// </summary>
        [Description("Type of explosion."), Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        public BigExplosionFX.Patterns ExplosionPattern { get; set; }
        /// <summary>
        /// Spawn debris when the object dies
        /// </summary>
        [Category("Class"), Description("Quantity of debris to spawn."),GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        public bool SpawnDebrisOnDeath { get; set; }
        /// <summary>
        /// Timer when killed
        /// </summary>
        [Description("Amount of seconds the object will be exploding. 0 Means the object doesn't explode."), Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        public float DeathTimer { get; set; }
        /// <summary>
        /// Start colliding when a given position is reached
        /// </summary>
        float startCollidingAtPos;

        /// <summary>
        /// Objective arrow object
        /// </summary>
        AnimatedObject2d objectiveArrow;
        /// <summary>path to the arrow animation to use for the arrow</summary>
        private const string OBJECTIVE_ARROW_ANIMATION = "2d" + Animation.FsSeparator + "Animations" + Animation.FsSeparator + "GameObjects" + Animation.FsSeparator + "Objects" + Animation.FsSeparator + "TargetArrow" + Animation.FsSeparator + "Targetarrow";
        private AnimatedObject2d minimapIcon = new AnimatedObject2d();
        private AnimatedObject2d minimapIconSupply = new AnimatedObject2d();

        /// <summary>
        /// If set to true, object will have gravity.
        /// </summary>
        [Category("Class"), Description("If set to true, object will have gravity."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        public bool HasGravity { get; set; }

        /// <summary>
        /// FX count
        /// </summary>
        int fxCount;

        /// <summary>FX triggered when exploding is displayed.</summary>
        protected MegaBigExplosionFX explosion;
        bool shouldPlayLandSound;

        /// <summary>
        /// Only objects carrying an objective arrow can be homed on; without one this is always
        /// false.
        /// </summary>
        public override bool IsValidHomingTarget
        {
            get
            {
                return base.IsValidHomingTarget && objectiveArrow != null;
            }
        }

        /// <summary>
        /// Always drawn in the VFX_4 layer, whatever the current state.
        /// </summary>
        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                return GameRenderPriority.GamePriority.VFX_4;
            }
        }

        /// <summary>
        /// Should we update our network current state.
        /// </summary>
        public override bool ShouldUpdateNetwork
        {
            get 
	        {
                // While playing, the host sends changes while the object is alive. Once it is
                // dead, only the peer that did the damage sends, so the kill is reported by
                // whoever caused it.
                if (Paris.Engine.System.Networking.NetworkManagerBase.Singleton.CurrentNetState == Engine.System.Networking.NetworkSessionState.Playing)
                {
                    // we are ingame, update only if we have changed and
                    // we are host and we are not dead
                    // OR we are dead and we are the one who did the change
                    return fsm.HasChanged && (((Paris.Engine.System.Networking.NetworkManagerBase.Singleton.IsHost == true) && (fsm.IsInState((byte)AnimationStates.Dead) == false))
                        || ((fsm.IsInState((byte)AnimationStates.Dead) == true) && (damageDoneLocally == true)));
                }
                else
                {
                    // we are not ingame, update
                    return base.ShouldUpdateNetwork;
                }
	        }
        }

        /// <summary>
        /// Object collides with physical limits
        /// </summary>
        [Category("Class"), Description("Objects physically collide with it"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        public bool PhysicalCollision
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// constructor
        /// </summary>
        public BreakableObject()
        {
            // set breakable object


            PhysicalCollision = false;
            IsMissionObjective = false;

        BreakableType = BreakableObjectType.Barricade;
            HasGravity = false;
            Material = DebrisFX.Materials.Metal;
            ExplosionPattern = BigExplosionFX.Patterns.Pattern1;
            SpawnDebrisOnDeath = false;
            DeathTimer = 0.0f;
        }

        /// <summary>
        /// Initialize this object.
        /// </summary>
        public override void Init()
        {
            // Must run before GetRegion is used below, because the region comes from the body or
            // the animator.
            base.Init();

            // calculate debris count
            fxCount = Math.Max(GetRegion().Surface() / 576, 8);

            // prepare fx pool
            if (SpawnDebrisOnDeath)
            {
                // fxCount is one debris per 576 units of region surface, never fewer than 8, using
                // integer division. A surface of 18432 gives 32; anything under 4608 gives 8. The
                // pool is sized to that count so the Spawn call in StateDead can draw that many.
                GameObjectPoolManager.Singleton.AddPool(DebrisFX.DEBRIS_PROJECT_PATH, fxCount);
            }

            if (DeathTimer > 0.0f)
            {
                // Reserves the single explosion that StateDead spawns for the death timer.
                MegaBigExplosionFX.AllocateInstances(1);
            }
            minimapIcon.AnimationSetPath = MINIMAP_ICON;
            minimapIconSupply.AnimationSetPath = MINIMAP_SUPPLY_ICON;
        }

        /// <summary>
        /// Prefers the body's collision rect moved to the object. Falls back to the current
        /// animation frame when there is no body or its rect is empty. This region sets the debris
        /// count, the explosion area and the debris spawn area.
        /// </summary>
        protected Rectangle GetRegion()
        {
            return (BodyComponent != null && !BodyComponent.CollisionRect.IsEmpty) ? BodyComponent.CollisionRect.Offset(this) : Animator.GetCurrentFrameRect(true);
        }

        /// <summary>
        /// Reset this object. Useful for pooled objects that allow dynamic birth and death.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            
            if (this.objectiveArrow != null)
            {
                this.objectiveArrow.Reset();
            }

            // Requires a body whenever HasGravity is set. Gravity objects only collide with tiles,
            // and CreateBody also adds PIT to their playfield.
            if (HasGravity)
            {
                this.BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX;
                this.BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
                BodyComponent.CollideWith = CollisionMask.TILE;
            }
            // Back to Idle so a pooled object can be broken again, since Break only acts from
            // Idle.
            this.fsm.SetState((byte)AnimationStates.Idle);

            // if hit once and disappear anyway, don't 
            if (MaxHP == 1)
            {
                // A single hit destroys it, so the HP display is turned off.
                displayHPWithAnalyser = false;
            }
        }

        /// <summary>
        /// Tick the object..
        /// </summary>
        /// <param name="deltaTime">elapsed time since last tick.(in seconds)</param>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            // update objective arrow
            if (this.objectiveArrow != null && BodyComponent != null)
            {
                Vector3 pos = this.Position;
                // Raised by the collision height so the arrow sits above the object.
                pos.Y -= BodyComponent.CollisionRect.Height;
                this.objectiveArrow.SetPosition(pos);
                this.objectiveArrow.Tick(deltaTime);
            }
            this.minimapIcon.Tick(deltaTime);
            this.minimapIconSupply.Tick(deltaTime);
        }

        /// <summary>
        /// Render this object.
        /// </summary>
        public override void Render()
        {
            base.Render();

            // The arrow disappears as soon as HP reaches 0, before the death sequence ends.
            if (this.objectiveArrow != null && HP > 0)
            {
                this.objectiveArrow.Render(GetRenderPriority());
            }
        }
        /// <summary>
        /// Render this object in the minimap.
        /// </summary>
        /// <param name="zone">zone of the minimap. If object is not in this zone, deny rendering</param>
        /// <param name="scale">scale of the objects on the minimap</param>
        public override void RenderMinimap(Rectangle zone, float scale)
        {
            base.RenderMinimap(zone, scale);
            if (IsMissionObjective)
            {
                Vector2 convertedPos = GetMinimapConvertedPos(scale); 
                // The icon is drawn only when its converted position falls inside the minimap
                // zone.
                if (zone.Contains((int)convertedPos.X, (int)convertedPos.Y))
                {
                    minimapIcon.SetPosition(convertedPos);
                    minimapIcon.Render();
                }
            }
        }
        /// <summary>
        /// Uninitialize this object.
        /// </summary>
        public override void Uninit()
        {
            base.Uninit();

            if (this.objectiveArrow != null)
            {
                this.objectiveArrow.Uninit();
            }
        }
        /// <summary>
        /// Start colliding at a specific position
        /// </summary>
        /// <param name="i_fPosY">Position on which the collision begins</param>
        public void StartCollidingAtPos(float i_fPosY)
        {
            // Tile collision stays off until StateIdle sees Position.Y pass i_fPosY. Without a
            // body this does nothing.
            if (this.BodyComponent != null)
            {
                this.BodyComponent.CollideWith = CollisionMask.None;
                this.startCollidingAtPos = i_fPosY;
            }
        }

        /// <summary>
        /// Create body for this object
        /// </summary>
        public override void CreateBody()
        {
            base.CreateBody();

            if (BodyComponent != null)
            {
                // Starts with no collision. DAMAGE_VS_VULNERABLE lets it both hurt and be hurt,
                // and LIMITS is added only when PhysicalCollision is set.
                this.BodyComponent.CollideWith = CollisionMask.None;
                this.BodyComponent.CollisionType = CollisionMask.DAMAGE_VS_VULNERABLE;

                if (this.PhysicalCollision)
                {
                    this.BodyComponent.CollisionType |= CollisionMask.LIMITS;
                    this.BodyComponent.PlayfieldType = PlayfieldMask.FIELD | PlayfieldMask.LASER_WALL;
                    if (this.HasGravity)
                    {
                        this.BodyComponent.PlayfieldType |= PlayfieldMask.PIT;
                    }
                }

                this.BodyComponent.CollideWithTiles = PlayfieldMask.FIELD;
            }
        }

        /// <summary>
        /// Called when obj is doing is sending a hurt packet
        /// </summary>
        /// <param name="hurtFrom">Character inflicting damages</param>
        /// <param name="dmg">incoming damage</param>
        /// <returns>true if damage inflicted</returns>
        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            // Rejects repeats of the same DamageID and hits while dying, so one attack counts once
            // and a dying object takes no more damage.
            if (hurtFrom == null || dmg == null || HitAlreadyProcessed(dmg.DamageID) || IsDying)
            {
                return false;
            }
            return base.DoDamage(hurtFrom, dmg);
        }

        /// <summary>
        /// Type of collision this character normally handles
        /// </summary>
        public override CollisionMask GetVulnerabilityType()
        {
            // player and breakable object are weak to attack but they also do damage, just like mega man.
            return CollisionMask.DAMAGE_VS_VULNERABLE;
        }

        /// <summary>
        /// Break the object
        /// </summary>
        public void Break()
        {
            // Only from Idle, so a second Break or a Break on a dead object does nothing.
            if (fsm.IsInState((byte)AnimationStates.Idle))
            {
                GoToDeadState(true);
            }
        }

        /// <summary>
        /// Serialize the object that goes into a packet. Only our intrinsic data, not what's in our base.
        /// </summary>
        /// <param name="packetWriter">packet to serialize object into</param>
        public override void WritePacket(BinaryWriter packetWriter)
        {
            base.WritePacket(packetWriter);

            // Field order must match ReadPacket: presence flag, CollideWith only when the flag is
            // true, then startCollidingAtPos.
            packetWriter.Write((BodyComponent != null));
            if (BodyComponent != null)
            {
                packetWriter.Write((int)BodyComponent.CollideWith);
            }
            packetWriter.Write(startCollidingAtPos);
        }
        
        /// <summary>
        /// Unserialize our packet data. Only our intrinsic data, not anything we have in our base class.
        /// </summary>
        /// <param name="packetReader">packet to unserialize our intrinsic data from</param>
        /// <returns>true on success</returns>
        public override bool ReadPacket(BinaryReader packetReader)
        {
            bool ret = base.ReadPacket(packetReader);

            if (packetReader.ReadBoolean())
            {
                // The receiving copy must have a body whenever the sender had one, since the value
                // is stored without a null check.
                BodyComponent.CollideWith = (CollisionMask)packetReader.ReadInt32();
            }
            // Always present, whatever the flag said.
            startCollidingAtPos = packetReader.ReadSingle();
            return ret;
        }

        /// <summary>
        /// Active state function.
        /// </summary>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        Animator.CurrentAnimation = (byte)AnimationStates.Idle;
                        displayHPWithAnalyser = true;
                        break;
                    }
                case FSM.StateStep.Tick:
                    {
                        // Runs once: collision turns on the first tick Y passes the threshold
                        // while CollideWith is still None.
                        if (BodyComponent != null && BodyComponent.CollideWith == CollisionMask.None && (Position.Y > startCollidingAtPos))
                        {
                            BodyComponent.CollideWith = CollisionMask.TILE;
                            shouldPlayLandSound = true;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Dying state function.
        /// </summary>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        // DeathSnd is cleared around the base Enter so it doesn't play yet. It
                        // plays in Tick once the explosion ends, and is restored here so that call
                        // has it.
                        var tmp = DeathSnd;
                        this.DeathSnd = null;
                        base.StateDead(stateStep, deltaTime);
                        this.DeathSnd = tmp;
                        // disable collision
                        if (BodyComponent != null)
                        {
                            this.BodyComponent.Enabled = false;
                        }

                        // we might not have a destroyed animation
                        if (1 < Animator.AnimationCount)
                        {
                            // Index 1 exists only when the animator has more than one animation.
                            this.Animator.CurrentAnimation = (byte) AnimationStates.Dead;
                        }
                        if (this.DeathTimer != 0.0f)
                        {
                            // A nonzero DeathTimer keeps the object exploding for that many
                            // seconds. Otherwise explosion is null and Tick finishes on the next
                            // step.
                            this.explosion = MegaBigExplosionFX.SpawnWithTimer(this.GetRegion(), this.DeathTimer, this.ExplosionPattern);
                        }
                        else
                        {
                            this.explosion = null;
                        }

                        break;
                    }
                case FSM.StateStep.Tick:
                    {
                        // The dead flag makes the sound, debris and deactivation happen exactly
                        // once, after any explosion has stopped.
                        if (!this.dead)
                        {
                            if (this.explosion == null || this.explosion.Active == false)
                            {
                                PlayDeathSound();
                                if (this.SpawnDebrisOnDeath && this.fxCount > 0)
                                {
                                    DebrisFX.Spawn(this.Material, this.fxCount, 150.0f, GetRegion(), -Vector3.UnitY, MathHelper.Pi * 0.65f);
                                }
                                this.dead = true;

                                if (DisapearOnDeath)
                                {
                                    this.Active = false;
                                }
                            }
                        }
                        break;
                    }
            }
        }

        #endregion
    }
}
