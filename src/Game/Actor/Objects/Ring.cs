using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.System.FSM;

namespace Paris.Game.Actor.Objects
{
    /// <summary>
    /// A platform that moves back and forth inside its movement zone.
    /// </summary>
    internal class Ring : Actor2d
    {
        /// <summary>
        /// All possible states.
        /// </summary>
        public enum RingStates
        {
            /// <summary>
            /// Do not react on inputs.
            /// </summary>
            Idle = 0,

            /// <summary>
            /// Move up and down.
            /// </summary>
            MoveVertical = 1,

            /// <summary>
            /// Move left and right.
            /// </summary>
            MoveHorizontal = 2,
            
             /// <summary>
            /// The number of different states.
            /// </summary>
            Count,

            /// <summary>
            /// In this table States.Count is used as the count for all states by default.
            /// </summary>
            Custom = 3
        }

        /// <summary>
        /// All supported movement patterns.
        /// </summary>
        public enum MovementPatterns
        {
            /// <summary>
            /// The platform does not move at all.
            /// </summary>
            NoMovement,

            /// <summary>
            /// The platform is able to move vertically.
            /// </summary>
            Vertical,

            /// <summary>
            /// The platform is able to move horizontally.
            /// </summary>
            Horizontal
        };

        private float pauseTimer;
        /// <summary>
        /// True means moving toward negative Y or X (up or left), since the Enter steps then use
        /// -MovementSpeed.
        /// </summary>
        private bool movementDirection = true;

        /// <summary>
        /// Zone in which the platform will move.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [Category("Instance")]
        [Description("Zone in which the platform will move.")]
        public virtual Rectangle MovementZone { get; set; }

        /// <summary>
        /// Movement pattern.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [Description("Start state.")]
        [Category("Instance")]
        public MovementPatterns MovementPattern { get; set; }

        /// <summary>
        /// Movement speed.
        /// </summary>
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [Description("Movement speed.")]
        public float MovementSpeed { get; set; }

        /// <summary>
        /// Pause duration at each end of the zone.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [Description("Movement speed.")]
        [Category("Instance")]
        public float PauseDuration { get; set; }
            
        /// <summary>
        /// Constructs a Ring.
        /// </summary>
        public Ring()
        {
            MovementSpeed = 50f;
            PauseDuration = 0.5f;
            // MovementZone is measured from InitialPosition. With this default and a start Y of
            // 300, the vertical range is 300 to 400, so the first upward step already crosses Top
            // and the platform pauses, then moves down.
            MovementZone = new Rectangle(0, 0, 100, 100);
        }
        
        /// <summary>
        /// Processes object initialization.
        /// </summary>
        public override void Init()
        {
            base.Init();
        }
                
        /// <summary>
        /// Processes object reset.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            
            if (null != BodyComponent) 
            {
                // Applied only when a body exists: the ring collides only with AngelSphere and
                // ignores tiles.
                BodyComponent.CollisionType = CollisionMask.AngelCollider;
                BodyComponent.CollideWith = CollisionMask.AngelSphere;
                BodyComponent.CollideWithTiles = PlayfieldMask.None;
            }
            
            // Reset before the state change, because each movement Enter step reads
            // movementDirection.
            pauseTimer = 0f;
            movementDirection = true;
            
            fsm.SetState((byte)RingStates.Idle);
            StartMoving();
        }

        /// <summary>
        /// Starts the platform moving according to the MovementPattern.
        /// </summary>
        public virtual void StartMoving()
        {
            // NoMovement, or any other value, falls back to Idle.
            if (MovementPattern == MovementPatterns.Horizontal)
                fsm.ChangeState((byte)RingStates.MoveHorizontal);
            else if (MovementPattern == MovementPatterns.Vertical)
                fsm.ChangeState((byte)RingStates.MoveVertical);
            else
                fsm.ChangeState((byte)RingStates.Idle);
        }

        /// <summary>
        /// Reacts on a collision with the platform.
        /// </summary>
        /// <param name="bodyContact">The body which triggered this event.</param>
        /// <returns>True if the collision is detected, otherwise false.</returns>
        public override bool OnCollision(RigidBody bodyContact)
        {
            // Impact is sent only while the body is enabled and the contact has an owner.
            if ((null != bodyContact.Owner) && (BodyComponent.Enabled == true))
                SendMessage(bodyContact.Owner as ParisObject, (int)MessageType.Impact, null);

            return base.OnCollision(bodyContact);
        }

        /// <summary>
        /// Processes states addition.
        /// </summary>
        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateMoveVertical));
            fsm.AddState(new FSM.State(StateMoveHorizontal));
        }
        
        /// <summary>
        /// Renders the platform's move zone.
        /// </summary>
        /// <param name="pos">Position of the platform.</param>
        protected virtual void RenderBoxes(Vector3 pos)
        {
            // Draws a 1-pixel line along the movement axis, spanning the zone.
            if (MovementPattern == MovementPatterns.Horizontal)
            {
                var rect = ParisMath.Offset(MovementZone, pos);
                rect.Height = 1;

                Renderer.Singleton.DrawRectangle(rect, Color.Plum);
            }
            else if (MovementPattern == MovementPatterns.Vertical)
            {
                var rect = ParisMath.Offset(MovementZone, pos);
                rect.Width = 1;

                Renderer.Singleton.DrawRectangle(rect, Color.Plum);
            }
        }

        /// <summary>
        /// Debug rendering.
        /// </summary>
        public override void RenderDebug()
        {
            base.RenderDebug();
            // Uses InitialPosition because the zone is measured from it during play; the editor
            // uses the current position instead.
            RenderBoxes(InitialPosition);
        }

        /// <summary>
        /// Editor rendering.
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();

            if (Selected)
                RenderBoxes(Position);
        }
        
        /// <summary>
        /// Processes the idle state.
        /// </summary>
        /// <param name="stateStep">Specifies the step (enter/execute/leave) of the state being processed.</param>
        /// <param name="deltaTime">Time elapsed since last frame.</param>
        public virtual void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    break;
            }
        }

        /// <summary>
        /// Processes the vertical movement state.
        /// </summary>
        /// <param name="stateStep">Specifies the step (enter/execute/leave) of the state being processed.</param>
        /// <param name="deltaTime">Time elapsed since last frame.</param>
        public virtual void StateMoveVertical(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                {
                    // Only Y is set; X and Z keep what MaxSpeed held, which Idle's Enter and every
                    // Exit step leave at zero.
                    Vector3 speed = BodyComponent.Displacement.MaxSpeed;
                    speed.Y = movementDirection ? -MovementSpeed : MovementSpeed;
                    BodyComponent.Displacement.MaxSpeed = speed;
                    BodyComponent.Displacement.Acceleration = Vector3.Zero;
                }
                break;
                    
                case FSM.StateStep.Tick:
                {
                    // A zero MaxSpeed marks the pause at a zone end. pauseTimer is reset only at
                    // the next reversal, not on resume. A MovementSpeed of 0 keeps the platform
                    // paused indefinitely.
                    if (BodyComponent.Displacement.MaxSpeed == Vector3.Zero)
                    {
                        pauseTimer += deltaTime;

                        if (pauseTimer > PauseDuration)
                        {
                            Vector3 speed = BodyComponent.Displacement.MaxSpeed;
                            speed.Y = movementDirection ? -MovementSpeed : MovementSpeed;
                            BodyComponent.Displacement.MaxSpeed = speed;
                        }
                    }
                    else if ((movementDirection && Position.Y < ParisMath.Offset(MovementZone, InitialPosition).Top) ||
                        (!movementDirection && Position.Y > ParisMath.Offset(MovementZone, InitialPosition).Bottom))
                    {
                        // Direction flips only after the edge has been crossed, so the platform
                        // can pass the bound by up to one frame of movement.
                        movementDirection = !movementDirection;
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        pauseTimer = 0f;
                    }
                }
                break;
                    
                case FSM.StateStep.Exit:
                    // Zeroing here lets the next state's Enter, which copies MaxSpeed and
                    // overrides one axis, start with the other axes at zero.
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    break;
            }
        }

        /// <summary>
        /// Processes the horizontal movement state.
        /// </summary>
        /// <param name="stateStep">Specifies the step (enter/execute/leave) of the state being processed.</param>
        /// <param name="deltaTime">Time elapsed since last frame.</param>
        public virtual void StateMoveHorizontal(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                {
                    // Mirror of the vertical state on X.
                    Vector3 speed = BodyComponent.Displacement.MaxSpeed;
                    speed.X = movementDirection ? -MovementSpeed : MovementSpeed;
                    BodyComponent.Displacement.MaxSpeed = speed;
                    BodyComponent.Displacement.Acceleration = Vector3.Zero;        
                }
                break;
                    
                case FSM.StateStep.Tick:
                {
                    if (BodyComponent.Displacement.MaxSpeed == Vector3.Zero)
                    {
                        pauseTimer += deltaTime;

                        if (pauseTimer > PauseDuration)
                        {
                            Vector3 speed = BodyComponent.Displacement.MaxSpeed;
                            speed.X = movementDirection ? -MovementSpeed : MovementSpeed;
                            BodyComponent.Displacement.MaxSpeed = speed;
                        }
                    }
                    else if ((movementDirection && Position.X < ParisMath.Offset(MovementZone, InitialPosition).Left) ||
                        (!movementDirection && Position.X > ParisMath.Offset(MovementZone, InitialPosition).Right))
                    {
                        // Same bound rule as the vertical state, using Left and Right.
                        movementDirection = !movementDirection;
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        pauseTimer = 0f;
                    }
                }
                break;
                    
                case FSM.StateStep.Exit:
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    break;
            }
        }
    }

}
