/*
 * Holds a current state and passes each trigger to it. Step returns the state's result, or false
 * when there is no current state. The initial state is created lazily and is used when
 * CurrentState is read while it is unset.
 */
namespace Bradeto
{
    public class FiniteStateMachine<T>
    {
        private FiniteStateMachineState<T> _CurrentState;
        private FiniteStateMachineState<T> _InitialState;

        /// <summary>
        /// This reads the field, not the property, so Step returns false until CurrentState has
        /// been set or read while InitialState exists.
        /// </summary>
        public bool Step (T aTrigger)
        {
            if (_CurrentState != null)
            {
                return _CurrentState.Step(aTrigger);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The getter falls back to the _InitialState field, not the property, so it stays null
        /// until InitialState has been read once.
        /// </summary>
        public FiniteStateMachineState<T> CurrentState
        {
            get
            {
                if (_CurrentState == null)
                {
                    _CurrentState = _InitialState;
                }
                return _CurrentState;
            }
            set
            {
                if (_CurrentState != value)
                {
                    _CurrentState = value;
                }
            }
        }

        /// <summary>
        /// The first read creates a state named "Initial", and later reads return that same object.
        /// </summary>
        public FiniteStateMachineState<T> InitialState
        {
            get 
            { 
                if (_InitialState == null)
                {
                    _InitialState = new FiniteStateMachineState<T>("Initial");
                }
                return _InitialState; 
            }
        }

    }
}
