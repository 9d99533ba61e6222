// Stand-in for the missing Paris engine: Actor2d, a game object with a state machine, an animation and a rigid body.
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.System.FSM;

namespace Paris.Engine
{
    public class Actor2d : GameObject2d, IObjectWithBodyComponent
    {
        private bool sendReliable;

        public FSM fsm { get; private set; }

        public AnimatedObject2d Animator { get; } = new AnimatedObject2d();

        public RigidBody BodyComponent { get; protected set; }

        /// <summary>Body rectangle, relative to the position (CreateBody gives it to the body).</summary>
        public Rectangle CollisionBox { get; set; }

        /// <summary>Position at the last Reset.</summary>
        public Vector3 InitialPosition { get; private set; }

        /// <summary>Set by Uninit: the actor left the scene.</summary>
        public bool Disposed { get; private set; }

        public bool ForceNetworkSync { get; set; }

        public virtual bool SendReliable
        {
            get { return sendReliable; }
            set { sendReliable = value; }
        }

        public virtual bool ShouldUpdateNetwork
        {
            get { return ForceNetworkSync; }
        }

        /// <summary>Tick even when away from the players.</summary>
        public virtual bool ShouldTick
        {
            get { return false; }
        }

        public override Vector3 Position
        {
            get { return base.Position; }
            set
            {
                base.Position = value;
                if (BodyComponent != null)
                {
                    BodyComponent.Position = value;
                }
            }
        }

        public bool HorizontalFlipped
        {
            get { return Animator.HorizontalFlipped; }
            set { Animator.HorizontalFlipped = value; }
        }

        public bool IsFacingRight
        {
            get { return !Animator.HorizontalFlipped; }
        }

        public bool IsVisibleOnScreen
        {
            get { return Active && Animator.Visible; }
        }

        public override void Init()
        {
            Disposed = false;
            if (fsm == null)
            {
                fsm = new FSM();
                fsm.Init();
                AddStates();
            }
            if (BodyComponent == null)
            {
                CreateBody();
            }
            Animator.Init();
            base.Init();
        }

        protected virtual void AddStates()
        {
        }

        public virtual void CreateBody()
        {
            BodyComponent = new RigidBody(this, CollisionBox);
        }

        public override void Reset()
        {
            base.Reset();
            InitialPosition = Position;
            if (BodyComponent != null)
            {
                BodyComponent.Reset();
                BodyComponent.Position = Position;
            }
            Animator.Reset();
        }

        public override void Uninit()
        {
            base.Uninit();
            fsm.Uninit();
            Animator.Uninit();
            Disposed = true;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            fsm.Tick(deltaTime);
            Animator.SetPosition(Position2D);
            Animator.Tick(deltaTime);
        }

        public override void Render()
        {
            base.Render();
            Animator.Render(GetRenderPriority());
            fsm.Render();
        }

        public override Rectangle GetVulnerabilityBox()
        {
            if (BodyComponent != null && !BodyComponent.CollisionRect.IsEmpty)
            {
                return BodyComponent.GetCollisionAtWorldPos();
            }
            return Animator.GetVulnerabilityBox();
        }

        /// <summary>Whether the actor is within reach sectors of sector, on both axes.</summary>
        public bool IsInReachOfSector(Vector2 sector, int reach)
        {
            Vector2 own = sectorPos;
            return Math.Abs(own.X - sector.X) <= reach && Math.Abs(own.Y - sector.Y) <= reach;
        }

        public virtual void WritePacket(BinaryWriter writer)
        {
            writer.Write(Position.X);
            writer.Write(Position.Y);
            writer.Write(Position.Z);
        }

        /// <summary>Read what WritePacket wrote; true when the packet was applied.</summary>
        public virtual bool ReadPacket(BinaryReader reader)
        {
            Position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            return true;
        }
    }
}
