namespace Gyro
{
    public class StateLoading : BaseState
    {
        public StateLoading(StateMachine stateMachine, SharedData shared) : base(stateMachine, shared)
        {
        }
    }
}
