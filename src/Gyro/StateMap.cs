namespace Gyro
{
    public class StateMap : BaseState
    {
        public StateMap(StateMachine stateMachine, SharedData shared, MapScreen mapScreen, System.Action<int> onSelectLevel) : base(stateMachine, shared)
        {
        }
    }
}
