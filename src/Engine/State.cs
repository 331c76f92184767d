namespace Engine
{
    public abstract class State
    {
        /// <summary>Set by the machine when it makes this state current.</summary>
        public StateMachine StateMachine;

        public virtual void EnterState()
        {
        }

        public virtual void ExitState()
        {
        }
    }
}
