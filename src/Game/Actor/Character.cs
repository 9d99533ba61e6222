/*
 * Defines the base game character: hit points clamped to MaxHP, shield hits, raw resistance,
 * damage intake, death, hurt and color overlays, and network replication. An incoming hit goes
 * through DoDamage, which filters it, then AcceptDamage, which reduces Shield or HP, shows a
 * damage number for hits involving a Player, messages the attacker, and then either calls
 * GoToDeadState or DoHurt. Visual feedback is shared state: DoHurt sets hurtFXTimer, TickColorFX
 * runs it and the color fade down each tick, and Render reads both to pick overlay frames.
 * WritePacket and ReadPacket must keep the same field order. Reset restores HP, flags and effects
 * before an instance is reused.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris;
using System.ComponentModel;
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.Engine.Audio;
using Paris.Engine.Physic;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.System;
using Paris.Engine.Types;
using Paris.Damage;
using Paris.System.FSM;
using Paris.Game.Actor.Objects;
using Paris.Engine.System.Networking;
using Paris.Engine.Messaging;

namespace Paris.Game.Actor
{
    public class Character : Actor2d
    {
        private static NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Custom equals Count (2), so derived enums such as NPC's NPCStates continue numbering
        /// from 2 without colliding with Idle and Dead.
        /// </summary>
        protected enum States
        {
            Idle,
            Dead,
            Count,
            Custom = Count,
        }

        /// <summary>
        /// AcceptDamage sets lastDamageFrom back to None on every accepted hit.
        /// </summary>
        protected enum DamageFrom
        {
            Melee,
            Projectile,
            None
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description( "Money to drop when dead." )]
        [Category( "Class" )]
        public int MoneyDrop { get; set; }

        #region Const
        protected const float SPAWN_MONEY_DELAY = 0.02f;
        protected const float SPAWN_EXP_DELAY = 0.1f;
        private const float CHARACTER_DEATH_FLASH_DURATION = 1.5f;
        /// <summary>
        /// Size of the dmgProcessed array.
        /// </summary>
        private const int CHARACTER_DMG_MEMORY_SIZE = 10;

        const byte DEFAULT_ELM_COLORFX_ALPHA = 255;
        const float DEFAULT_ELM_COLORFX_TIMER = 0.05f;
        /// <summary>
        /// With 11 entries in HURT_FX_FRAMES, the whole hurt effect lasts 11 × 0.03 = 0.33 seconds.
        /// </summary>
        protected const float HURT_FX_FRAME_DELAY = 0.03f;
        protected static readonly Color HURT_FX_LEFT_COLOR = new Color(0, 216, 255);
        protected static readonly Color HURT_FX_RIGHT_COLOR = new Color(229, 71, 71);
        /// <summary>
        /// One step of the hurt effect: Offset is subtracted for the cyan copy and added for the
        /// red copy, ColorAlpha is the alpha of both tinted copies, and WhiteAlpha is the alpha of
        /// the white overlay.
        /// </summary>
        protected class HurtEffectFrame
        {
            public Vector2 Offset;
            public int ColorAlpha;
            public int WhiteAlpha;

            public HurtEffectFrame(Vector2 offset, int colorAlpha, int whiteAlpha)
            {
                this.Offset = offset;
                this.ColorAlpha = colorAlpha;
                this.WhiteAlpha = whiteAlpha;
            }
        }
        /// <summary>
        /// Render plays these from index 0 to 10 as hurtFXTimer runs down, so the horizontal split
        /// and both alphas mostly shrink and the effect fades out.
        /// </summary>
        protected static readonly HurtEffectFrame[] HURT_FX_FRAMES = new HurtEffectFrame[] {
            new HurtEffectFrame(new Vector2(4, 0), 255, 255),
            new HurtEffectFrame(new Vector2(4, 0), 255, 255),
            new HurtEffectFrame(new Vector2(2, 0), 216, 255),
            new HurtEffectFrame(new Vector2(3, 0), 178, 255),
            new HurtEffectFrame(new Vector2(3, 0), 178, 255),
            new HurtEffectFrame(new Vector2(1, 0), 140, 204),
            new HurtEffectFrame(new Vector2(2, 0), 102, 153),
            new HurtEffectFrame(new Vector2(2, 0), 102, 153),
            new HurtEffectFrame(new Vector2(0, 0), 63, 102),
            new HurtEffectFrame(new Vector2(1, 0), 63, 51),
            new HurtEffectFrame(new Vector2(1, 0), 25, 51),
        };

        #endregion Const

        //membres communs
        private bool faceRightOnStart = true;
        /// <summary>
        /// Written through the HP setter, which clamps it; Reset sets it to MaxHP.
        /// </summary>
        private int hp = 1;
        /// <summary>
        /// PlayerID of the player involved in the latest displayed hit, or 0 when that player has
        /// no PlayerInfo; it keys the damage number display.
        /// </summary>
        protected int lastPlayerDamageFrom;
        /// <summary>
        /// Set true at the start of AcceptDamage and then narrowed to whether the involved player
        /// is local; GoToDeadState lets a client die on its own when this is true.
        /// </summary>
        protected bool damageDoneLocally;
        /// <summary>
        /// True while a client has taken lethal damage but is waiting for the host to confirm the
        /// death.
        /// </summary>
        protected bool shouldBeDead;

        private float deathDuration;
        protected bool dead;
        private int defaultPalette;
        /// <summary>
        /// Seconds spent continuously on the ground; see UpdateGroundDetection.
        /// </summary>
        protected float groundAirTimer;
        protected float localTimer;
        /// <summary>
        /// Owner of the latest accepted damage; replicated as a player net id in WritePacket.
        /// </summary>
        protected GameObject2d lastHitOwner;
        /// <summary>
        /// Hit point relative to Position, computed in AcceptDamage.
        /// </summary>
        protected Vector3 lastHitPos = Vector3.Zero;

        #region Member
        protected bool displayHPWithAnalyser;
        /// <summary>
        /// Seconds left of the hurt effect; it keeps decreasing below zero every tick, and Render
        /// only draws while it is positive.
        /// </summary>
        protected float hurtFXTimer;

        //elementary color effect member
        protected Color colorFX;
        /// <summary>
        /// Progress of the color fade from 0 to 1; a value of 1 means no fade is running, and Reset
        /// and StopColorFX set it to 1.
        /// </summary>
        protected float colorFXStep;
        protected float colorFXTime;
        protected byte colorFXAlphaStart;
        protected byte colorFXAlphaEnd;
        /// <summary>
        /// Whether ApplyColorFX may replace the running fade.
        /// </summary>
        protected bool colorFXInteruptible;
        /// <summary>
        /// Number of Render calls that still draw a full white overlay.
        /// </summary>
        protected byte showWhiteFlash;

        /// <summary>
        /// Last damage inflicted on this character
        /// </summary>
        protected DamageFrom lastDamageFrom = DamageFrom.None;

        /// <summary>
        /// Pending byte for GetRandom, or null when none is pending; packets carry it with 0xFF
        /// meaning none.
        /// </summary>
        private byte? random = null;

        private IntString analyserCurrent = new IntString();
        private IntString analyserMax = new IntString();

        #endregion Member

        #region Property

        /// <summary>
        /// Can this character be injured for damage
        /// </summary>
        public virtual bool IsVulnerable
        {
            //By default a Character is vulnerable
            get { return true; }
        }

        public virtual bool IsHookTarget
        {
            //By default a Character is not hook target
            get { return false; }
        }

        public virtual bool IsBounceTarget
        {
            //By default a Character is a bounce target
            get { return true; }
        }

        public virtual bool IsComboTarget
        {
            //By default a Character is a combo target
            get { return true; }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description( "Maximum health" )]
        [Category( "Class" )]
        public virtual int MaxHP
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description( "Decides the facing position on start" )]
        [Category( "Instance" )]
        public bool FaceRightOnStart
        {
            get { return faceRightOnStart; }
            set {
                faceRightOnStart = value;
                Animator.HorizontalFlipped = !faceRightOnStart;
            }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description( "Sound on death" )]
        [Category( "Class" )]
        public List< SoundItem > DeathSnd
        {
            get;
            set;
        }

        /// <summary>
        /// Returns true while the FSM is in the Dead state, whatever the base setting is; the
        /// setter only forwards to the base.
        /// </summary>
        public override bool SendReliable
        {
            get
            {
                if( fsm.IsInState( (byte)States.Dead ) )
                {
                    return true;
                }

                return base.SendReliable;
            }
            set
            {
                base.SendReliable = value;
            }
        }

        /// <summary>
        /// Added to Position2D where the damage number appears; the default is 40 units up.
        /// </summary>
        public virtual Vector2 DamageDisplayOffset
        {
            get
            {
                return new Vector2(0,-40);
            }
        }

        /// <summary>
        /// If the actor shall have a hurt flash
        /// </summary>
        protected virtual bool FlashOnHurt
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Horizontal center of the vulnerability box, 20% down from its top; e.g. a box at X=100,
        /// Y=50, W=40, H=80 gives (100+20, 50+16, 0) = (120, 66, 0).
        /// </summary>
        public virtual Microsoft.Xna.Framework.Vector3 HomingTargetPosition
        {
            get
            {
                Microsoft.Xna.Framework.Rectangle cr = this.GetVulnerabilityBox();
                return new Microsoft.Xna.Framework.Vector3(cr.X + cr.Width / 2, cr.Y + cr.Height * 0.2f, 0);
            }
        }

        public virtual bool IsValidHomingTarget
        {
            get
            {
                return this.Active && !IsDead && !IsDying && HP > 0 && BodyComponent.Enabled;
            }
        }

        /// <summary>
        /// Two units above the top of the collision rectangle, measured from Position.Y.
        /// </summary>
        protected virtual Vector2 RenderHPPosition
        {
            get
            {
                return new Vector2(this.Position.X, this.Position.Y + this.BodyComponent.CollisionRect.Top - 2);
            }
        }

        protected virtual bool FallOnDeath
        {
            get
            {
                return true;
            }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description( "Body parts that this character spawns when killed." )]
        [Category( "Class" )]
        public virtual List<BodyPartFX.BodyPartDefinition> BodyParts
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description( "Raw Damage Resistance (-1 to 1)" )]
        [Category( "Class" )]
        public virtual float RawResistance
        {
            get;
            set;
        }

        /// <summary>
        /// The setter clamps into [0, MaxHP], so overkill stops at 0, and any HP set before MaxHP
        /// is set is capped by the old MaxHP (1 by default).
        /// </summary>
        public virtual int HP
        {
            get { return hp; }
            set { hp = ParisMath.Clamp( value, 0, MaxHP ); }
        }

        /// <summary>
        /// Number of hits to absorb: AcceptDamage removes one per positive hit, whatever the
        /// amount, and HP is untouched while any remain.
        /// </summary>
        public virtual int Shield
        { 
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description( "Palette used when not in hurt state" )]
        [Category( "Class" )]
        public int DefaultPalette
        {
            // The setter applies the palette to the Animator at once, and Reset applies it again.
            get { return defaultPalette; }
            set
            {
                defaultPalette = value;
                Animator.CurrentAnimationTexture = value;
            }
        }

        /// <summary>
        /// Position offset from the character's visual 2d position
        /// </summary>
        public virtual Vector3 ShotOffset
        {
            get { return Vector3.Zero; }
        }

        /// <summary>
        /// Initial angle, in degrees (0 right, 90 down, 180 left, 270 up), this character's shots will have
        /// </summary>
        public virtual float ShotAngle
        {
            get { return 0.0f; }
        }

        /// <summary>
        /// When false, a lethal hit goes to DoHurt instead of the Dead state, and the overriding
        /// class must handle the death itself.
        /// </summary>
        protected virtual bool GoDirectlyToDeath
        {
            get
            {
                return true;
            }
        }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.Class )]
        [Description( "Make object disappear when death animation is done" )]
        [Category( "Class" )]
        public virtual bool DisapearOnDeath
        {
            get;
            set;
        }

        public virtual bool FlashOnDeath
        {
            get;
            set;
        }

        /// <summary>
        /// When true, AcceptDamage turns the sprite toward the owner of the damage.
        /// </summary>
        protected virtual bool FlipToDamageOnHurt
        {
            get { return false; }
        }

        public virtual bool IsFriendly
        {
            get { return false; }
        }

        /// <summary>
        /// Determine if this actor is dead
        /// </summary>
        public virtual bool IsDead
        {
            get
            {
                return dead && (BodyComponent == null || !BodyComponent.Enabled ||
                    BodyComponent.PlayfieldCollision.Y < 0 || BodyComponent.Displacement.Speed.Y == 0);
            }
        }

        /// <summary>
        /// True as soon as the FSM enters Dead, which can be before IsDead.
        /// </summary>
        public virtual bool IsDying
        {
            get { return fsm.IsInState( (byte)States.Dead ); }
        }

        #endregion Property

        /// <summary>
        /// Constructeur par défaut 
        /// </summary>
        public Character()
        {
            // With MaxHP 1, HP stays clamped to 1 until class data sets a higher MaxHP.
            MaxHP = 1;
            BodyParts = new List<BodyPartFX.BodyPartDefinition>();
            DeathSnd = new List<SoundItem>();
            RawResistance = 0;
            DisapearOnDeath = true;
        }

        private int[] dmgProcessed = new int[ CHARACTER_DMG_MEMORY_SIZE ];

        protected bool sendDieMessageOnDeath = true;

        public override void Init()
        {
            // Reserves pool entries for BodyPartFX.PROJECT_TEMPLATE, one per body part definition;
            // a null list skips this.
            base.Init();

            if( BodyParts != null )
            {
                GameObjectPoolManager.Singleton.AddPool( BodyPartFX.PROJECT_TEMPLATE, BodyParts.Count );
            }
        }

        protected override void AddStates()
        {
            // The Idle and Dead states are added after whatever the base class adds.
            base.AddStates();

            //Ajouter les états de bases de l'actor commun
            fsm.AddState( new FSM.State( StateIdle ) );
            fsm.AddState( new FSM.State( StateDead ) );
        }

        /// <summary>
        /// Returns the character to its spawn condition: no pending random, body enabled according
        /// to StartActive, default palette, cleared death and hit flags, no color or hurt effects,
        /// full HP and the start facing.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            random = null;

            if( BodyComponent != null )
            {
                BodyComponent.Enabled = StartActive;
            }

            Animator.CurrentAnimationTexture = DefaultPalette;

            groundAirTimer = 0f;
            lastHitOwner = null;
            dead = false;
            colorFXStep = 1;
            hurtFXTimer = 0.0f;
            showWhiteFlash = 0;
            shouldBeDead = false;
            HP = MaxHP;
            Animator.HorizontalFlipped = !FaceRightOnStart;
        }

        /// <summary>
        /// Default shot damage is zero with the Null type; characters that shoot override it.
        /// </summary>
        protected virtual DamageInfo GetShootDmg()
        {
            return new DamageInfo( this, 0, DamageType.Null );
        }

        /// <summary>
        /// Returns the pending replicated byte if one exists, otherwise a new random byte, and then
        /// stores a fresh byte for the next call; a peer that receives that stored byte through
        /// ReadPacket returns it on its own next call.
        /// </summary>
        protected byte GetRandom()
        {
            byte res = random.HasValue ? random.Value : (byte)ParisMath.GetRandom( 0, 255 );

            random = (byte)ParisMath.GetRandom( 0, 255 );

            return res;
        }
        /// <summary>
        /// The "wind" is true when the attacker moves left, or, if it is static, when the attacker
        /// is to the right; the hit counts as frontal when IsFacingRight equals wind. E.g. facing
        /// right with a static attacker at a larger X gives wind true and a frontal hit. Attackers
        /// without a body give false.
        /// </summary>
        protected bool IsAttackingFront( GameObject2d hurtFrom )
        {
            //On calcul de quel côté soufle le vent.
            var go = hurtFrom as IObjectWithBodyComponent;
            if( go == null )
            {
                return false;
            }
            
            bool wind = false;

            if( Math.Abs( go.BodyComponent.Displacement.Speed.X ) < float.Epsilon )
            {
                // Player that attack actually has not moving (remain static)
                // So we make the rlationnal test on the object
                wind = Position.X < hurtFrom.Position.X;
            }
            else
            {
                wind = go.BodyComponent.Displacement.Speed.X < 0;
            }
            
            //ok donc il n'y a que lorsque c'est le vent est de meme orientation que l'actor 
            // que l'on considère que l'attack vient de devant
            return !( IsFacingRight ^ wind );
        }

        /// <summary>
        /// X is +1 when the attacker is to the right and -1 otherwise, including an equal X; Y
        /// stays 0, and a null attacker gives a zero vector.
        /// </summary>
        protected Vector2 GetDamageDirection( GameObject2d hurtFrom )
        {
            Vector2 direction = Vector2.Zero;

            if( hurtFrom != null )
            {
                direction.X = hurtFrom.Position.X > Position.X ? 1.0f : -1.0f;
            }

            return direction;
        }

        /// <summary>
        /// An object at the same X counts as being on the left.
        /// </summary>
        protected bool FacingGameObject( GameObject2d go )
        {
            return ( IsFacingRight == ( go.Position.X > Position.X ) );
        }

        /// <summary>
        /// Sets the X acceleration as given, signs the X max speed by facing (facing left with
        /// maxSpeed 3 gives -3), and overwrites the X speed only when one is supplied; without a
        /// body nothing happens.
        /// </summary>
        protected void SetWalkSpeed( float acceleration, float maxSpeed, float? speed )
        {
            if( BodyComponent != null )
            {
                Vector3 newVector = BodyComponent.Displacement.Acceleration;
                newVector.X = acceleration;
                BodyComponent.Displacement.Acceleration = newVector;

                newVector = BodyComponent.Displacement.MaxSpeed;
                newVector.X = IsFacingRight ? maxSpeed : -maxSpeed;
                BodyComponent.Displacement.MaxSpeed = newVector;

                if( speed.HasValue )
                {
                    newVector = BodyComponent.Displacement.Speed;
                    newVector.X = speed.Value;
                    BodyComponent.Displacement.Speed = newVector;
                }
            }
        }

        protected void RenderHP()
        {
            if( !IsDying && displayHPWithAnalyser && HP > 0 && BodyComponent != null && IsVisibleOnScreen )
            {
                GameCamera2d camera = Scene2d.Active.CurrentCamera;

                if( !camera.MustFrameActor )
                {
                }
            }
        }

        public override void Tick( float deltaTime )
        {
            base.Tick( deltaTime );

            TickColorFX( deltaTime );
        }

        /// <summary>
        /// The fade advances by deltaTime / colorFXTime, e.g. time 0.5 and delta 0.1 add 0.2, so it
        /// ends after five ticks; alpha eases with a sine curve from colorFXAlphaStart to
        /// colorFXAlphaEnd.
        /// </summary>
        protected void TickColorFX( float deltaTime )
        {
            hurtFXTimer -= deltaTime;

            if( colorFXStep < 1 )
            {
                colorFXStep += deltaTime / colorFXTime;

                colorFXStep = ParisMath.Clamp( colorFXStep, 0, 1 );

                float currentAlpha = (byte)Paris.System.Helper.Easing.EaseIn( colorFXAlphaStart, colorFXAlphaEnd, colorFXStep, Paris.System.Helper.EasingType.Sine );

                colorFX.A = (byte)currentAlpha;
            }
        }

        /// <summary>
        /// Rejects the hit when HP is already 0, dmg is null, its DamageID was already processed,
        /// or the character is dying; returns true only when the damage is accepted.
        /// </summary>
        public override bool DoDamage( GameObject2d hurtFrom, DamageInfo dmg )
        {
            if( HP <= 0 || dmg == null || HitAlreadyProcessed(dmg.DamageID) || fsm.IsInState( (byte)States.Dead ) )
            {
                return false;
            }
           
            AcceptDamage( hurtFrom, dmg );

            return true;
        }

        /// <summary>
        /// Marks the hit as processed first, so a repeated DamageID is turned away by DoDamage.
        /// </summary>
        private void AcceptDamage( GameObject2d hurtFrom, DamageInfo dmg )
        {
            damageDoneLocally = true;
            AddHitToProcessed( dmg.DamageID );
            lastHitOwner = dmg.Owner;

            if( hurtFrom != null )
            {
                // If the boxes do not overlap, XNA's Rectangle.Intersect returns an empty
                // rectangle at the origin, so lastHitPos becomes -Position.
                Rectangle intersect = Rectangle.Intersect( hurtFrom.GetAttackBox(), GetVulnerabilityBox() );

                // Intersection box center is the hitpos on this character's body
                lastHitPos = ParisMath.ToVector3( intersect.Center ) - Position;
            }

            float startDmg = dmg.Damage;
            //incoming damage modified by elemental proofness
            float rawdmg = ( 1.0f - RawResistance ) * startDmg;

            int dmgFromRes = (int)rawdmg;

            lastDamageFrom = DamageFrom.None;

            // A number is shown only when the owner or this character is a Player, and the owner
            // is used when it is one; the shown value is the truncated rawdmg.
            if( dmg.Owner != null && (dmg.Owner is Player || this is Player))
            {
                var player = dmg.Owner is Player ? (Player)dmg.Owner : (Player)this;
                damageDoneLocally = player.PlayerInfo == null || player.PlayerInfo.IsLocalPlayer;
                lastPlayerDamageFrom = player.PlayerInfo != null ? player.PlayerInfo.PlayerID : 0;
                var fontType = FontData.FontType.SharpKnifeNumbersOutline;
                var c = Color.White;
                
                Scene2d.Active.DmgDisplay.Add( lastPlayerDamageFrom, (int) fontType, base.Position2D + this.DamageDisplayOffset, (int) rawdmg, c );
            }

            // Do the hurt if the incomming damage is more than 0
            // or if the damage is annoying (a shock, or a stamina), in which case "hurt" is
            // intended as in almost hurt !
            bool doHurt = dmgFromRes > 0 || ( dmg.TypeOfDamage & DamageType.Annoying ) == DamageType.Annoying;

            // Take the possible shields in account now
            if( dmgFromRes > 0 )
            {
                // Each positive hit uses up one shield point instead of HP, whatever its size.
                if( Shield > 0 )
                {
                    Shield--;
                }
                else
                {
                    // Also corrects a negative Shield back to 0.
                    Shield = 0;
                    HP -= dmgFromRes;
                }
            }

            // Order: optional flip toward the owner, a DidDamage message to the hurting object,
            // the hurt sound, then either death or DoHurt.
            if( doHurt )
            {
                if( FlipToDamageOnHurt && dmg.Owner != null )
                {
                    Animator.HorizontalFlipped = dmg.Owner.Position.X < Position.X;
                }

                //Send to weapon
                //Renvoie aux weapons qui attendent des signaux.
                SendMessage( hurtFrom, (int)MessageType.DidDamage, new DamageExtraInfo( dmg, this ) );

                //General things
                PlayHurtSound(dmg);

                if( HP <= 0 && GoDirectlyToDeath )
                {
                    GoToDeadState();
                }
                else
                {
                    DoHurt( dmg );
                }
            }
        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        protected virtual void PlayHurtSound( DamageInfo dmg )
        {
        }

        /// <summary>
        /// Sets the timer to 11 × 0.03 = 0.33 s; hits whose raw dmg.Damage is 0, such as pure
        /// Annoying hits, get no hurt flash.
        /// </summary>
        protected virtual void DoHurt( DamageInfo dmg )
        {
            if( FlashOnHurt && dmg.Damage > 0 )
            {
                hurtFXTimer = HURT_FX_FRAMES.Length * HURT_FX_FRAME_DELAY;
            }
        }

        /// <summary>
        /// Send actor to his dead state
        /// </summary>
        protected void GoToDeadState(bool noMatterWhat = false)
        {
            bool isBreakableObject = this is BreakableObject;

            if( noMatterWhat || ( !isBreakableObject && NetworkManagerBase.Singleton.IsHost ) || damageDoneLocally )
            {
                shouldBeDead = false;

                if( !fsm.IsInState( (byte)States.Dead ) )
                {
                    fsm.ChangeState( (byte)States.Dead );
                }
            }
            else // In the case of the client , it should wait the dead order from host
            {
                shouldBeDead = true;
                ForceNetworkSync = false; // HOST shouldn't considere himself as desync because he doesn't die
                // Keeps HP above zero so the character stays alive and can still take hits until
                // ReadPacket brings the host's HP and dead values.
                HP = 1;
            }
        }

        /// <summary>
        /// After the base draw, the overlays use the character's render priority minus 0.001.
        /// </summary>
        public override void Render()
        {
            base.Render();
            if( IsVisibleOnScreen )
            {
                //Hurt fx
                if( hurtFXTimer > 0 )
                {
                    // Picks the frame by how much time is left: a timer of 0.33 gives 11, clamped
                    // to 10, so frame 0; 0.15 gives frame 10-5 = 5; 0.01 gives frame 10.
                    int animationFrame = HURT_FX_FRAMES.Length - 1 -
                        (int)ParisMath.Clamp( hurtFXTimer / HURT_FX_FRAME_DELAY, 0, HURT_FX_FRAMES.Length - 1 );

                    HurtEffectFrame effect = HURT_FX_FRAMES[animationFrame];

                    // A cyan copy shifted left, a red copy shifted right, then a white overlay,
                    // all using the current animation frame.
                    Color c = HURT_FX_LEFT_COLOR;
                    c.A = (byte)effect.ColorAlpha;

                    Animator.Render( Animator.Position2D - effect.Offset,
                        this.GetRenderPriority() - 0.001f, Animator.CurrentAnimation, Animator.CurrentFrameID, 1,
                        Animator.HorizontalFlipped, Animator.VerticalFlipped, c );

                    c = HURT_FX_RIGHT_COLOR;
                    c.A = (byte)effect.ColorAlpha;
                    Animator.Render( Animator.Position2D + effect.Offset,
                        this.GetRenderPriority() - 0.001f, Animator.CurrentAnimation, Animator.CurrentFrameID, 1,
                        Animator.HorizontalFlipped, Animator.VerticalFlipped, c );

                    c = Color.White;
                    c.A = (byte)effect.WhiteAlpha;
                    Animator.Render( GetRenderPriority() - 0.001f, Animator.CurrentAnimation, Animator.CurrentFrameID,
                        1, c );
                }

                if( showWhiteFlash > 0 )
                {
                    // Counts down once per Render call, so ApplyWhiteFlashFX gives two drawn
                    // frames.
                    showWhiteFlash--;
                    Animator.Render(GetRenderPriority() - 0.001f, Animator.CurrentAnimation, Animator.CurrentFrameID,1, Color.White);
                }

                if( colorFXStep < 1 )
                {
                    Animator.Render( GetRenderPriority() - 0.001f,
                    Animator.CurrentAnimation, Animator.CurrentFrameID,1, colorFX );
                }

                RenderHP();
            }
        }

        /// <summary>
        /// Any airborne frame, or a negative PlayfieldCollision.Y, resets the timer; BodyComponent
        /// must not be null.
        /// </summary>
        protected void UpdateGroundDetection( float deltaTime, bool inAir )
        {
            if( ( !inAir ) && ( BodyComponent.PlayfieldCollision.Y >= 0 ) )
            {
                groundAirTimer += deltaTime;
            }
            else
            {
                groundAirTimer = 0;
            }
        }

        protected void ApplyWhiteFlashFX()
        {
            showWhiteFlash = 2;
        }

        /// <summary>
        /// Starts a fade from the given alpha down to 0 over time seconds when no fade is running
        /// or the running one is interruptible; otherwise the running fade continues and a
        /// two-frame white flash is shown. The time value is the divisor in TickColorFX.
        /// </summary>
        public void ApplyColorFX( Color color, int alpha, float time, bool interuptible )
        {
            if( colorFXStep >= 1 || colorFXInteruptible )
            {
                colorFX = new Color( color, alpha );
                colorFXStep = 0;
                colorFXAlphaStart = colorFX.A;
                colorFXAlphaEnd = 0;
                colorFXTime = time;
                colorFXInteruptible = interuptible;
            }
            else //If we are already in a fx, show another white flash
            {
                ApplyWhiteFlashFX();
            }
        }

        /// <summary>
        /// With the step at 1, TickColorFX and Render both skip the overlay; colorFX keeps its last
        /// alpha.
        /// </summary>
        public void StopColorFX()
        {
            colorFXStep = 1;
        }

        /// <summary>
        /// Empty handlers for each step; overriding classes such as NPC call this base first.
        /// </summary>
        public virtual void StateIdle( FSM.StateStep stateStep, float deltaTime )
        {
            switch( stateStep )
            {
                case FSM.StateStep.Enter: //executed when we enter the method
                    {
                        break;
                    }
                case FSM.StateStep.Tick: //executed on each call
                    {
                        break;
                    }
                case FSM.StateStep.Exit: //executed once when exiting
                    {
                        break;
                    }
                case FSM.StateStep.Render:
                    {
                        break;
                    }
            }
        }

        private readonly Color INCDIARY_FLASH_COLOR = Color.OrangeRed;
        private readonly Color CRIOGENIC_FLASH_COLOR = new Color( 63, 210, 255 );
        private readonly Color ELECTRIC_FLASH_COLOR = Color.LightGoldenrodYellow;
        private readonly Color CAUSTIC_FLASH_COLOR = Color.DarkOliveGreen;

        public virtual void StateDead( FSM.StateStep stateStep, float deltaTime )
        {
            switch( stateStep )
            {
                case FSM.StateStep.Enter: //executed when we enter the method
                    {
                        break;
                    }
                case FSM.StateStep.Tick: //executed on each call
                    {
                        break;
                    }
                case FSM.StateStep.Exit: //executed once when exiting
                    {
                        break;
                    }
                case FSM.StateStep.Render:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Layout: owner net id byte (0xFF without a Player owner), pending random byte (0xFF when
        /// none), base data, HP as Int32, and the dead flag; ReadPacket reads them in the same
        /// order.
        /// </summary>
        public override void WritePacket( BinaryWriter packetWriter )
        {
            var owner = lastHitOwner == null || !( lastHitOwner is Player ) ? (byte)0xFF : ( (Player)lastHitOwner ).PlayerNetID;
            packetWriter.Write( owner );
            packetWriter.Write( random.HasValue ? random.Value : (byte)0xFF );
            base.WritePacket( packetWriter );
            packetWriter.Write( HP );
            packetWriter.Write( dead );
        }

        public override bool ReadPacket( BinaryReader packetReader )
        {
            var owner = packetReader.ReadByte();
            var pl = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
            // Looks up the owner through the active scene's PlayerSpawner.
            lastHitOwner = pl.GetPlayerByNetID(owner);
            // 0xFF is read back as no pending value.
            random = packetReader.ReadByte() is var rnd && rnd != 0xFF ? rnd : null;

            bool redo = base.ReadPacket( packetReader );

            // Goes through the HP setter, so it is clamped to the local MaxHP.
            HP = packetReader.ReadInt32();
            dead = packetReader.ReadBoolean();

            return redo;
        }

        /// <summary>
        /// Plays a sound only when entries exist, the character is visible and the level is not the
        /// main menu; the entry is chosen with ParisMath.GetRandom(0, Count - 1).
        /// </summary>
        protected void PlayDeathSound()
        {
            if( DeathSnd != null && DeathSnd.Count > 0 && IsVisibleOnScreen && 
                Scene2d.Active.TypeOfLevel != Scene2d.LevelType.MainMenu )
            {
                var i = ParisMath.GetRandom( 0, DeathSnd.Count - 1 );

                AudioManager.Singleton.PlaySound( (int)DeathSnd[i].Snd );
            }
        }
    }
}
