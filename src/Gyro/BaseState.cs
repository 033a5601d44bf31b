namespace Gyro
{
    /// <summary>
    /// A state of a StateMachine with the data the states share.
    /// </summary>
    public class BaseState : IState
    {
        protected StateMachine stateMachine;
        protected SharedData shared;

        public BaseState(StateMachine stateMachine, SharedData shared)
        {
            this.stateMachine = stateMachine;
            this.shared = shared;
        }

        public virtual void Enter()
        {
        }

        public virtual void Exit()
        {
        }

        public virtual void Update()
        {
        }
    }
}
