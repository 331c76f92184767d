namespace Engine
{
    /// <summary>
    /// Holds one current state. A state may transition again from inside its own EnterState.
    /// </summary>
    public class StateMachine
    {
        public State CurrentState { get; private set; }

        /// <summary>
        /// Exits the current state, makes the new one current and tells it its machine, then enters it.
        /// </summary>
        public void TransitionTo(State state)
        {
            if (CurrentState != null)
                CurrentState.ExitState();
            CurrentState = state;
            state.StateMachine = this;
            state.EnterState();
        }
    }
}
