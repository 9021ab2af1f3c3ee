using System;


namespace Bradeto
{
	public abstract class PolledComputingModule : ComputingModule
	{
		/// <summary>
		/// Start of the next allowed run. It begins at DateTime.MinValue, so the first active poll
		/// always runs.
		/// </summary>
		private DateTime _Next;
		private TimeSpan _Delay = 5.Seconds();
		
		public TimeSpan Delay
		{
			get
			{
				return _Delay;
			}

			protected set
			{
				_Delay = value;
			}
		}
		
		public DateTime NextExecution
		{
			get
			{
				return _Next;
			}
		}

		// Polls the children of a module.
		// This allows other applications to control the timing of polling instead 
		// of using self-polling. 
		public static void PollChildrenOf(ComputingModule aParent)
		{
			foreach(var module in aParent.GetChildren<PolledComputingModule>())
				module.Poll();
		}

		// Polls all instances of PolledComputingModule.
		public static void PollAll()
		{
			PollChildrenOf(ComputingModule.MasterModule);
		}
	
		// Polls a module and (if it is time) perform an operation 
		public void Poll()
		{
			if(IsActive)
				if(DateTime.Now > _Next)
				{
					// The next time is set before DoPoll runs, so a DoPoll that throws still waits
					// a full Delay before it is retried. A Delay of 5 seconds after a run at
					// 10:00:00 means nothing runs again until after 10:00:05.
					_Next = DateTime.Now + _Delay;
					try
					{
						DoPoll();
					}
					catch(Exception e)
					{
						DeclareFailed(e);
					}
				}
		}
		
		// Performs the periodic operation 
		protected abstract void DoPoll(); 
	}
}
