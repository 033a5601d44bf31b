namespace Gyro
{
    public class StateMenu : BaseState
    {
        public StateMenu(StateMachine stateMachine, SharedData shared) : base(stateMachine, shared)
        {
        }
    }
}
