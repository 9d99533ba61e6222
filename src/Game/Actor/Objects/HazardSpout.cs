/*
 * A hazard that repeatedly emerges and retracts. Its boxes are authored for Direction Up and
 * rotated for the other three directions. A two-state FSM drives it. Idle hides and pauses the
 * animation and counts mTimer up past SpoutDelay. Spout plays StartUp, holds the next animation
 * for SpoutDuration, then plays the one after and returns to Idle when it finishes. Reset puts the
 * FSM in Idle and lowers mTimer by StartDelay. Every animation change and every Direction change
 * reapplies the rotation, a quarter turn per direction step.
 */
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.System.FSM;
using Paris.AnimationData;
using Paris.Engine.Context;
using Paris.Engine.Physic;
using Paris.Engine;
using Paris.Damage;

namespace Paris.Game.Actor.Objects
{
    class HazardSpout : Hazard
    {
        private const int ANIMATION_COUNT = 3;

        public enum Directions
        {
            Up,
            Right,
            Down,
            Left
        }

        protected enum HazardSpoutStates
        {
            Idle,
            Spout,
            Count,
            /// <summary>
            /// Custom has the same value as Count, 2, which is the first index after the Idle and
            /// Spout states.
            /// </summary>
            Custom = Count,
        }

        protected float mTimer;

        protected Directions mDirection;
        protected FSM mFsm = new FSM();

        #region Public Members
        [Description("Direction where ")]
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Directions Direction
        { 
            get
            {
                return this.mDirection;
            }
            set
            {
                // The rotation is reapplied at once, so a Direction change made in the editor
                // shows immediately.
                this.mDirection = value;
                UpdateAnimationRotation();
            }
        }

        [Description("Delay between 2 spouts.")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float SpoutDelay { get; set; }

        [Description("Spout duration.")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float SpoutDuration { get; set; }

        [Description("Delay added to the first idle timer.")]
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float StartDelay  { get; set; }

        public override bool HasDynamicBoxes
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Public methodes
        public HazardSpout()
        {
            SpoutDelay = 2f;
            SpoutDuration = 2f;
        }

        #region Overrides
        public override void Init()
        {
            base.Init();
            this.mFsm.Init();
            // The order of registration makes Idle index 0 and Spout index 1. This matches the
            // HazardSpoutStates values passed to SetState and ChangeState.
            this.mFsm.AddState(new FSM.State(StateIdle));
            this.mFsm.AddState(new FSM.State(StateSpout));
        }

        public override void Uninit()
        {
            base.Uninit();
            this.mFsm.Uninit();
        }


        public override void Render()
        {
            base.Render();
            this.mFsm.Render();
        }
 
        #region Update methods
        public override void Reset()
        {
            base.Reset();
            this.mFsm.Render();
            this.mFsm.SetState((byte)HazardSpoutStates.Idle);
            this.mTimer -= StartDelay;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            this.mFsm.Tick(deltaTime);
        }

        public override void RenderEditor()
        {
            base.RenderEditor();
        }
        #endregion

        // The Zone are defined for a Direction = Up
        // We adapt the zone for other diection here 
        public override Rectangle GetVisibilityZone()
        {
            // TurnRect works around the local origin, so the box is moved to local space, turned,
            // and moved back by Position.
            Rectangle rect = ParisMath.Offset(base.GetVisibilityZone(), -this.Position);

            return ParisMath.Offset(TurnRect(rect, this.mDirection), this.Position);
        }
        #endregion
        #endregion

        #region Protected Methods
        protected void UpdateAnimationRotation()
        {
            // Up gives 0, Right π/2, Down π and Left 3π/2 radians.
            this.Animator.Rotation = (int)this.mDirection * MathHelper.PiOver2;
        }

        #region Update methods
        // HazardSpout's base AttackBox are defined for a Direction = Up
        // We adapt the zone for other diection here 
        public override Rectangle GetAttackBox()
        {
            Rectangle rect = ParisMath.Offset(this.Animator.GetAttackBox(), -this.Position);

            return ParisMath.Offset(TurnRect(rect, this.Direction), this.Position);
        }
        
        // HazardSpout's base Selection are defined for a Direction = Up
        // We adapt the zone for other diection here 
        public override Rectangle GetSelectionZone()
        {
            Rectangle rect = ParisMath.Offset(base.GetSelectionZone(), -this.Position);

            return ParisMath.Offset(TurnRect(rect, this.Direction), this.Position);
        }
        #endregion


        /// <summary>
        /// The rotation follows mDirection. For rect (-5, -40, 10, 40), pointing up, Down mirrors Y
        /// to (-5, 0, 10, 40). Left swaps the axes to (-40, -5, 40, 10). Right gives X = 40 - 40 =
        /// 0, so (0, -5, 40, 10).
        /// </summary>
        protected Rectangle TurnRect(Rectangle rect, Directions dir)
        {
            Rectangle newRect = rect;
            Rectangle originalRect = newRect;

            switch (this.mDirection)
            {                
                case Directions.Down:
                    {
                        newRect.Y = -newRect.Y - newRect.Height;
                    }
                    break;
                case Directions.Left:
                    {
                        newRect.Width = originalRect.Height;
                        newRect.Height = originalRect.Width;
                        newRect.X = originalRect.Y;
                        newRect.Y = originalRect.X;
                    }
                    break;
                case Directions.Right:
                    {
                        newRect.Width = originalRect.Height;
                        newRect.Height = originalRect.Width;
                        newRect.X = -originalRect.Y - originalRect.Height;
                        newRect.Y = originalRect.X;
                    }
                    break;
                case Directions.Up:
                default:
                    break;           
            }

            return newRect;
        }
        #endregion

        #region FSM state

        public virtual void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        // The count restarts on each entry into Idle, so every wait lasts at least
                        // SpoutDelay.
                        this.mTimer = 0;
                        this.Animator.CurrentAnimation = (int)SpoutAnimList.Hidden;
                        this.Animator.Visible = false;
                        this.Animator.Paused = true;
                        
                        UpdateAnimationRotation();
                    }
                    break;
                case FSM.StateStep.Tick:
                    {
                        this.mTimer += deltaTime;

                        // The test is strictly greater, so with SpoutDelay 2 the switch happens on
                        // the first tick at which more than 2 seconds have added up.
                        if (this.mTimer > SpoutDelay)
                        {
                            this.mFsm.ChangeState((byte)HazardSpoutStates.Spout);
                        }
                    }
                    break;
            }
        }

        public virtual void StateSpout(FSM.StateStep stateStep, float deltaTime)
        {
            // Spout uses three consecutive SpoutAnimList values: start, start + 1 (the held spout)
            // and start + 2 (the ending).
            int start = (int)SpoutAnimList.StartUp;
            int lastAnim;

            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        this.Animator.CurrentAnimation = start;
                        this.Animator.Visible = true;
                        this.Animator.Paused = false;
                                            
                        UpdateAnimationRotation();
                        // Resetting here measures the hold from the start of Spout and not from
                        // the time left over in Idle.
                        this.mTimer = 0;
                    }
                    break;
                case FSM.StateStep.Tick:

                    {
                        lastAnim = start + 1;
                        // The middle animation is held by time, not by Finished, until mTimer
                        // exceeds SpoutDuration.
                        if (this.Animator.CurrentAnimation == lastAnim)
                        {
                            if (this.mTimer > this.SpoutDuration)
                            {
                                this.Animator.CurrentAnimation += 1;                                
                                UpdateAnimationRotation();
                            }
                            else
                            {
                                this.mTimer += deltaTime;
                            }
                        }
                        else if (this.Animator.Finished)
                        {
                            if (this.Animator.CurrentAnimation == start)
                            {
                                this.Animator.CurrentAnimation += 1;                               
                                UpdateAnimationRotation();
                            }
                            else if (this.Animator.CurrentAnimation - start == 2)
                            {
                                this.mFsm.ChangeState((byte)HazardSpoutStates.Idle);
                            }
                        }
                    }
                    break;
            }
        }
        #endregion
    }
}
