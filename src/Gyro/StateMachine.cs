using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Holds its states by type and runs the current one.
    /// </summary>
    public class StateMachine
    {
        private readonly Dictionary<Type, IState> states = new Dictionary<Type, IState>();

        public IState CurrentState { get; private set; }

        public void AddState(IState state)
        {
            states[state.GetType()] = state;
        }

        /// <summary>
        /// Exits the current state and enters the new one; asking for the current state enters it
        /// again only when reenterIfCurrent.
        /// </summary>
        public void ChangeState(Type stateType, bool reenterIfCurrent = true)
        {
            IState next = states[stateType];
            if (next == CurrentState && !reenterIfCurrent)
            {
                return;
            }
            CurrentState?.Exit();
            CurrentState = next;
            Debug.Log("State: " + stateType.Name);
            next.Enter();
        }

        public void Update()
        {
            CurrentState?.Update();
        }
    }
}
