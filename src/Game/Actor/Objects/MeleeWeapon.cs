using System;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.GameObject;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Data;

namespace Paris.Game.Actor.Objects
{
    /// <summary>
    /// Melee hit volume tied to an owning Character. SetOwner must be called before Start, because
    /// Start, UpdateMelee and PostTick all read the owner.
    /// </summary>
    public class MeleeWeapon : AnimatedGameObject, IObjectWithBodyComponent
    {
        #region Private Data Members

        //The character that owns this weapon.
        private Character owner;

        //The damage being caused by this object.
        private float rawDamage;

        //The body of the weapon.
        private RigidBody body;

        float attackTimer;
        float attackDelay;

        private Vector3 linkPos = Vector3.Zero;
        private Vector3 shotDir = Vector3.Zero;
        bool justStarted;

        int meleeIndex;
        
        Vector2 playfieldIntersection = Vector2.Zero;

        AnimatedObject2d impactAnim = new AnimatedObject2d();

        #endregion

        #region Construction, Initialization, Destruction, Reset
        
        /// <summary>
        /// Implements the constructor.
        /// </summary>
        public MeleeWeapon()
        {
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Sets the position of this object.
        /// </summary>
        public override Vector3 Position
        {
            get { return base.Position; }
            set
            {
                base.Position = value;

                // body is null until Init, so positions set earlier are not pushed to it.
                if (null != body)
                    body.Position = Position;
            }
        }

        /// <summary>
        /// Gets the raw multiplier of the current weapon.
        /// </summary>
        public float RawDamage
        {
            get { return rawDamage; }
        }

        /// <summary>
        /// Gets the body component.
        /// </summary>
        public RigidBody BodyComponent
        {
            get { return body; }
        }

        /// <summary>
        /// Processes object initialization.
        /// </summary>
        public override void Init()
        {
            base.Init();

            body = new RigidBody(this, Rectangle.Empty);
            // Special is the type Pickup reports, so swings also collect pickups.
            body.CollideWith = CollisionMask.Special | CollisionMask.AnimatedEnemy;
            body.CollideWithTiles = PlayfieldMask.None;

            body.CollisionType = CollisionMask.PlayerAttack;
            
            impactAnim.AnimationSetPath = @"2d\Animations\GameObjects\Bullet\EnemyBullet\Enemybullet";
            impactAnim.Init();
        }

        /// <summary>
        /// Processes object reset.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            // Hide also restarts the cooldown, so after Reset the weapon is not Ready for
            // MELEE_DELAY.
            Hide();
            
            impactAnim.Reset();
        }

        /// <summary>
        /// Processes object uninitialization.
        /// </summary>
        public override void Uninit()
        {
            base.Uninit();

            impactAnim.Uninit();
        }

        public bool Ready
        {
            get { return attackDelay <= 0.0f; }
        }

        /// <summary>
        /// Hide the Melee.
        /// </summary>
        public void Hide()
        {
            impactAnim.Visible = false;
            attackDelay = PlayerSettings.MELEE_DELAY; //little time to only one melee happens each time.
        }

        /// <summary>
        /// Processes object behavior and physics.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            impactAnim.Tick(deltaTime);

            if (attackDelay > 0.0f)
                attackDelay -= deltaTime;

            // During a swing the cooldown is held at MELEE_DELAY. Ready therefore turns true only
            // MELEE_DELAY after the swing ends, never during it.
            if (attackTimer > 0.0f)
            {
                attackDelay = PlayerSettings.MELEE_DELAY;

                UpdateMelee();

                attackTimer -= deltaTime;

                if (attackTimer <= 0.0f)
                    Hide();
            }
        }

        public override void PostTick(float deltaTime)
        {
            if (justStarted)
            {
                Animator.Visible = true;

                //set rotation
                float angle = ParisMath.Angle(shotDir);
                Animator.HorizontalFlipped = this.owner.Animator.HorizontalFlipped;

                // The mirrored sprite already faces the other way; subtracting π keeps the
                // rotation from turning it around again.
                if (Animator.HorizontalFlipped)
                    angle -= (float)Math.PI;

                //change animation
                meleeIndex++;

                // Wraps to 0. Because the index is incremented first, the first swing uses
                // animation 1 when more than one exists.
                if (meleeIndex >= Animator.AnimationCount)
                    meleeIndex = 0;

                Animator.Rotation = angle;
                Animator.CurrentAnimation = meleeIndex;
                Animator.CurrentFrameID = 0;
                Animator.Paused = false;
                justStarted = false;
            }
        }

        /// <summary>
        /// Set the character that owns this weapon.
        /// </summary>
        public void SetOwner(Character i_owner)
        {
            owner = i_owner;
        }

        /// <summary>
        /// Set relative start position for the melee's center.
        /// </summary>
        public void StartPos(Vector3 i_vStartPos)
        {
            linkPos = i_vStartPos;
        }

        /// <summary>
        /// Start a prepared shot in the given direction.
        /// </summary>
        public void Start(Vector2 i_vDir, float i_damage)
        {
            // Discrete direction setup
            i_vDir = ParisMath.Vector2FromAngle((float)Math.Round(ParisMath.Angle(i_vDir) / (float)(Math.PI / 4)) * (float)(Math.PI / 4));
            // The line before this one snaps the angle to the nearest multiple of π/4; for
            // example, 0.9 rad / 0.785 rounds to 1, giving π/4. Rounding to 4 decimals turns the
            // tiny float residue of cos(π/2) into exactly 0, so the vertical test below can match.
            i_vDir = new Vector2((float)Math.Round(i_vDir.X, 4), (float)Math.Round(i_vDir.Y, 4));
            // For straight up or down shots the horizontal link offset is dropped. This stays in
            // linkPos until StartPos is called again.
            if (i_vDir.X == 0) linkPos.X = 0;
                    
            // Start it
            this.shotDir = ParisMath.ToVector3(i_vDir);
            this.shotDir.Normalize();
            this.justStarted = true;

            //hide during the middle of the tick (else, the collision uses old position)
            this.Animator.Visible = false;

            this.attackTimer = PlayerSettings.MELEE_ATTACK_DURATION;
            this.rawDamage = i_damage;
            this.attackBoxDmgInfo = new DamageInfo(this.owner, i_damage, DamageType.Normal);

            UpdateMelee();
        }

        /// <summary>
        /// Update the melee position according to the current parameters.
        /// </summary>
        private void UpdateMelee()
        {
            // Positioning melee according to the link position and character.
            Vector3 newPos = this.linkPos + this.owner.Position;
            // The ray runs from the owner's collision centre to the tip of the reach, which is the
            // attack box width along the shot direction.
            Point p = owner.BodyComponent.GetCollisionAtWorldPos().Center;
            Vector2 start = ParisMath.ToVector2(p);
            Vector2 end = ParisMath.ToVector2(newPos + this.shotDir * Animator.GetAttackBox().Width);

            //calculate using raycast to be sure that is not positioning out of playfield.
            DirectionTests dirTest = DirectionTests.None;

            if (this.shotDir.X != 0.0f)
                dirTest |= DirectionTests.Horizontal;

            if (this.shotDir.Y != 0.0f)
                dirTest |= DirectionTests.Vertical;
                                                    
            var rayInfo = new RayCastInfo(start, end, dirTest, PlayfieldMask.Collidable, CollisionMask.Platform);
            rayInfo.IgnoreFallThru = false;

            playfieldIntersection = Vector2.Zero;
            
            // When the ray hits the playfield, the weapon is pulled back by the overshoot. A tip
            // at x=200 with a hit at x=170 moves it 30 units back.
            if (Scene2d.Active.CollisionManager.RayCast(rayInfo, out playfieldIntersection)) newPos += ParisMath.ToVector3(playfieldIntersection - end);

            this.Position = newPos;
            BodyComponent.Enabled = true;
            BodyComponent.Displacement.Enabled = true;

            // float.Epsilon is the smallest positive float, so the displacement carries the facing
            // sign while moving the body a negligible amount. MaxSpeed is set equal so it cannot
            // grow.
            BodyComponent.Displacement.Speed = (owner.IsFacingRight ? 1 : -1) * new Vector3(float.Epsilon, 0, 0);
            BodyComponent.Displacement.MaxSpeed = BodyComponent.Displacement.Speed;

            //update collision position
            Scene2d.Active.CollisionManager.InvalidateGameObject(this);
        }

        /// <summary>
        /// Get the window of attack.
        /// </summary>
        public override Rectangle GetAttackBox()
        {
            // Outside a swing the box is empty, so nothing can be hit between attacks.
            if (this.attackTimer > 0)
            {
                //melee range.
                return Animator.GetAttackBox();
            }

            return Rectangle.Empty;
        }

        /// <summary>
        /// Gets the attack box type.
        /// </summary>
        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.Special | CollisionMask.AnimatedEnemy;
        }

        /// <summary>
        /// Processes a message.
        /// </summary>
        public override void ProcessMessage(ParisObject sender,int messageType,MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);
    			
            MessageType type = (MessageType)messageType;

    			switch(type)
    			{
                    case MessageType.DidDamage:
                       {
                           //hit pause
                           Scene2d.Active.PauseDuration = 0.04f;
                           // A zero speed ratio freezes the scene for 0.04 s on every hit.
                           Scene2d.Active.PauseSpeedRatio = 0.0f;

                           //send special effect to owner
                           SendMessage(owner, (int)MessageType.BonusEffect, param);

                           //start animation on position
                           impactAnim.Visible = true; 
                           // The impact animation uses the weapon's position and rotation, but
                           // Render draws it only while attackTimer is above zero.
                           impactAnim.CycleOnLastFrame = true;
                           impactAnim.Rotation = this.Animator.Rotation;
                           impactAnim.CurrentAnimation = 1;
                           impactAnim.CurrentFrameID = 0;
                           impactAnim.Paused = false;
                           impactAnim.SetPosition(Position2D);
                       }

    					break;
                }
        }

        public override float GetRenderPriority()
        {
            return 0f;
        }

        /// <summary>
        /// Gets how much damage this object can do.
        /// </summary>
        /// <returns>The total damage that this object can do.</returns>
        public DamageInfo GetDmgInfo()
        {
            return new DamageInfo(this.owner, RawDamage, DamageType.Normal);
        }

        #endregion

        #region Renderers

        public override void RenderDebug()
        {
            base.RenderDebug();

            if (this.attackTimer > 0)
            {
                Renderer.Singleton.DrawRectangle(this.GetAttackBox(), Color.Red);
            }
        }

        public override void Render()
        {
            //attack animation
            if (attackTimer > 0)
            {
                base.Render();
                impactAnim.Render();
            }
        }
        #endregion    
    }
}
