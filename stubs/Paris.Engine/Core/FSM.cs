// Stand-in for the missing Paris engine: the finite state machine (states are callbacks given enter, tick, exit and render steps).
using System;
using System.Collections.Generic;

namespace Paris.System.FSM
{
    public class FSM
    {
        /// <summary>The step a state callback is called for.</summary>
        public enum StateStep
        {
            Enter,
            Tick,
            Exit,
            Render,
            // Player.cs lists INIT beside Enter and Exit in one switch, so it must be a value of its own; no step sends it.
            INIT,
        }

        public class State
        {
            public Action<StateStep, float> Callback;

            public State(Action<StateStep, float> i_callback)
            {
                Callback = i_callback;
            }
        }

        private List<State> mStates = new List<State>();
        private int mCurrentState = -1;
        private int mPendingState = -1;

        /// <summary>Index of the current state (-1 when none).</summary>
        public int CurrentState
        {
            get { return mCurrentState; }
        }

        /// <summary>True when the state changed during the last Tick (or by SetState since).</summary>
        public bool HasChanged { get; private set; }

        public void Init()
        {
            mStates.Clear();
            mCurrentState = -1;
            mPendingState = -1;
        }

        public void Uninit()
        {
            Call(StateStep.Exit, 0.0f);
            Init();
        }

        public void AddState(State i_state)
        {
            mStates.Add(i_state);
        }

        public void AddState(Action<StateStep, float> i_callback)
        {
            AddState(new State(i_callback));
        }

        /// <summary>Requests a change, applied at the start of the next Tick.</summary>
        public void ChangeState(int i_state)
        {
            mPendingState = i_state;
        }

        /// <summary>Switches now: exit the current state, enter the new one.</summary>
        public void SetState(int i_state)
        {
            mPendingState = -1;
            Call(StateStep.Exit, 0.0f);
            mCurrentState = i_state;
            HasChanged = true;
            Call(StateStep.Enter, 0.0f);
        }

        public bool IsInState(int i_state)
        {
            return mCurrentState == i_state;
        }

        public void Tick(float i_fDeltaTime)
        {
            HasChanged = false;
            if (mPendingState >= 0)
            {
                SetState(mPendingState);
            }
            Call(StateStep.Tick, i_fDeltaTime);
        }

        public void Render()
        {
            Call(StateStep.Render, 0.0f);
        }

        private void Call(StateStep i_step, float i_fDeltaTime)
        {
            if (mCurrentState >= 0 && mCurrentState < mStates.Count)
            {
                mStates[mCurrentState].Callback(i_step, i_fDeltaTime);
            }
        }
    }
}
