/*
 * A named state of a state machine that keeps at most one action per trigger value and runs that
 * action when stepped with the trigger.
 */
using System;
using System.Collections.Generic;

namespace Bradeto
{
	// A state in a finite state machine
	public class FiniteStateMachineState<T>
	{
		private string _Name;
		private Dictionary<T,FiniteStateMachineAction> _Actions= new Dictionary<T, FiniteStateMachineAction>();

		public FiniteStateMachineState(string aName)
		{
			_Name=aName;
		}

		public override string ToString()
		{
			return _Name;
		}

		public bool Step(T aTrigger)
		{
			// Unknown triggers run nothing and return false.
			if(_Actions.ContainsKey(aTrigger))
			{
				_Actions[aTrigger]();
				return true;
			}
			else
				return false;
		}

		public void AddHandler(T aTrigger, FiniteStateMachineAction aAction)
		{
			// A second handler for the same trigger throws.
			if(_Actions.ContainsKey(aTrigger))
				throw new Exception("MSG-xxxxx State {0} already contains a handler for {1}".Format(this,aTrigger));
			_Actions.Add(aTrigger, aAction);
		}
	}
}
