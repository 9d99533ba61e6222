/*
 * Drives a non-player character through an FSM. It waits in Idle until its NPCType's HasAction
 * condition holds, then enters Action, where a warning marker is shown and the shared GameInfo
 * SandraHP drops by 1 about every 5 seconds. Outside code moves it on through StartActivity (to
 * InActivity) and DoneActivity (back to Idle). Leaving Action or InActivity rerolls the Idle wait
 * time. A Sandra NPC is forced into Dead once SandraHP reaches 0.
 */
using System;
using Paris;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics.Animations;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.Engine;
using System.ComponentModel;
using NLog;
using Paris.System.FSM;
using Paris.Engine.Physic;
namespace Paris.Game.Actor
{
    public class NPC : Character
    {
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category( "Class" )]
        public NPCType NPCT
        {
            get;
            set;
        }

        public enum NPCType
        {
            Worker,
            Thug,
            Sandra,
            Driver,
            Camera,
        }

        /// <summary>
        /// Starts at 2, right after Character's States.Count, so these numbers do not collide with
        /// Idle and Dead.
        /// </summary>
        protected enum NPCStates
        {
            Action = 2,
            InActivity,
            Count,
            Custom = Count
        }

        //attribute
        float m_fLocalTimer;
        /// <summary>
        /// Idle wait threshold that HasAction uses for Thug and Driver.
        /// </summary>
        float m_fDesiredTime;
        /// <summary>
        /// Warning marker positioned and shown only during Action.
        /// </summary>
        AnimatedObject2d m_exclaim = new AnimatedObject2d();

        public override void Init()
        {
            base.Init();

            BodyComponent.CollisionType = CollisionMask.ActorObject;
            m_exclaim.AnimationSetPath = "2d\\Animations\\Actors\\Warning\\Warning";
        }

        public override void Reset()
        {
            base.Reset();

            // The first wait is 30 s for a Thug and 60 s otherwise; later rerolls use 30 or 45
            // plus 0 to 15.
            m_fDesiredTime = NPCT == NPCType.Thug ? 30.0f : 60.0f;

            // Puts the FSM back in Idle after the base Reset, so Idle's Enter clears the timer.
            fsm.SetState( (byte)States.Idle ); 
        }

        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState( new FSM.State( StateAction ) );
            fsm.AddState( new FSM.State( StateInActivity ) );
        }

        public override void Tick( float deltaTime )
        {
            base.Tick( deltaTime );

            // Sandra is killed
            if( NPCT == NPCType.Sandra && GameInfo.Singleton.SandraHP <= 0 && !fsm.IsInState( (byte)States.Dead ) )
            {
                fsm.ChangeState( (byte)States.Dead );
            }
        }

        /// <summary>
        /// Camera has no case, so it gets Events.Count.
        /// </summary>
        public Events GetEvent()
        {
            switch( NPCT )
            {
                case NPCType.Thug: return Events.Thug;
                case NPCType.Sandra: return Events.Sandra;
                case NPCType.Worker: return Events.Worker;
                case NPCType.Driver: return Events.Driver;
            }

            return Events.Count;
        }

        public void StartActivity()
        {
            fsm.ChangeState( (byte)NPCStates.InActivity );
        }

        public void DoneActivity()
        {
            fsm.ChangeState( (byte)States.Idle );
        }

        public bool IsReadyForAction()
        {
            return fsm.IsInState( (byte)NPCStates.Action );
        }

        /// <summary>
        /// Worker acts when Fuel is below 40, Thug and Driver when the Idle timer reaches
        /// m_fDesiredTime, Sandra when SandraHP is below 50, and Camera never.
        /// </summary>
        bool HasAction()
        {
            switch( NPCT )
            {
                case NPCType.Worker:
                    {
                        return GameInfo.Singleton.Fuel < 40;
                    }
                case NPCType.Thug:
                case NPCType.Driver:
                    {
                        return m_fLocalTimer >= m_fDesiredTime;
                    }
                case NPCType.Sandra:
                    {
                        return GameInfo.Singleton.SandraHP < 50;
                    }
            }

            return false;
        }

        public override void StateIdle( FSM.StateStep i_stateStep, float i_fDeltaTime )
        {
            // Base handlers run first; the cases here add the idle animation and timer.
            base.StateIdle( i_stateStep, i_fDeltaTime );

            switch( i_stateStep )
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = 0;
                    m_fLocalTimer = 0;
                    break;
                case FSM.StateStep.Tick:
                    m_fLocalTimer += i_fDeltaTime;

                    if( HasAction() )
                    {
                        fsm.ChangeState( (byte)NPCStates.Action );
                    }
                    break;
            }
        }

        public void StateAction( FSM.StateStep i_stateStep, float i_fDeltaTime )
        {
            switch( i_stateStep )
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = 1;
                    m_exclaim.CurrentAnimation = 0;
                    // The marker sits 38 units above the NPC and is placed once on Enter.
                    m_exclaim.SetPosition( Position2D - new Vector2( 0, 38 ) );
                    m_fLocalTimer = 0;
                    break;
                case FSM.StateStep.Tick:
                    m_exclaim.Tick( i_fDeltaTime );
                    m_fLocalTimer += i_fDeltaTime;
                    // Each time more than 5 s have passed, one point of SandraHP is removed, which
                    // can eventually send the Sandra NPC to Dead through Tick.
                    if( m_fLocalTimer > 5f )
                    {
                        GameInfo.Singleton.SandraHP--;
                        m_fLocalTimer = 0;
                    }
                    break;
                case FSM.StateStep.Render:
                    m_exclaim.Render( GetRenderPriority() );
                    break;
                case FSM.StateStep.Exit:
                    // A Thug rerolls to 30 s plus a random 0 to 15 s, any other type to 45 s plus
                    // 0 to 15 s.
                    m_fDesiredTime = ( NPCT == NPCType.Thug ? 30 : 45 ) + ParisMath.GetRandom( 0, 15 );
                    break;
            }
        }

        public override void StateDead( FSM.StateStep i_stateStep, float i_fDeltaTime )
        {
            base.StateDead( i_stateStep, i_fDeltaTime );

            switch( i_stateStep )
            {
                case FSM.StateStep.Enter:
                    // Sets the death animation after the base StateDead handler has run.
                    Animator.CurrentAnimation = 2;
                    break;
            }
        }

        public void StateInActivity( FSM.StateStep i_stateStep, float i_fDeltaTime )
        {
            switch( i_stateStep )
            {
                case FSM.StateStep.Enter:
                case FSM.StateStep.Tick:
                case FSM.StateStep.Render:
                    break;
                case FSM.StateStep.Exit:
                    // Uses the same reroll as Action's Exit, so the next Idle wait gets a fresh
                    // threshold either way.
                    m_fDesiredTime = ( NPCT == NPCType.Thug ? 30 : 45 ) + ParisMath.GetRandom( 0, 15 );
                    break;
            }
        }
    }
}
