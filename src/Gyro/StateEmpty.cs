namespace Gyro
{
    /// <summary>
    /// The menu shows nothing while a level is played.
    /// </summary>
    public class StateEmpty : BaseState
    {
        public StateEmpty(StateMachine stateMachine, SharedData shared) : base(stateMachine, shared)
        {
        }
    }
}
