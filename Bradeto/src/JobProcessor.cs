/*
 * A polled module that takes jobs one at a time from the queues attached as its parents. Each poll
 * drops the current job once it is complete, then pops the next job from the first queue that
 * yields one and hands it to Process.
 */
using System.Collections.Generic;


namespace Bradeto
{
  /*
    A processor of tasks
  */
	public abstract class JobProcessor<T> : PolledComputingModule where T : Job
	{
		private T _Current;


    // Attaches a queue of jobs to process.
		public void Attach(JobQueue<T> aQueue)
		{
			AddParent(aQueue);
		}

    public IEnumerable<JobQueue<T>> Queues
    {
        
      get
      {
        foreach (ComputingModule o in Parents)
          if(o is JobQueue<T>)
            yield return o as JobQueue<T>;
      }
    }

    private T Pop()
		{
      foreach (var queue in Queues)
      { 
        T r=queue.Pop();
        if (r != null)
          return r;
      }
			return null;
		}

		protected abstract void Process(T aJob);

		protected virtual bool IsBusy()
		{
			return false;
		}
	
		protected override void DoPoll() // Abstract method override
		{
			if(_Current != null)
			{
				// The default IsBusy returns false, so unless it is overridden a job counts as
				// complete at the next poll.
				if(!IsBusy())
					_Current.Complete = true;
				if(_Current.Complete)
					_Current = null;
			}
			if(_Current == null)
			{
				_Current = Pop();
				if(_Current != null)
					_Current.Started = true;
				// Process is called even when no job was popped, so overrides receive null.
				Process(_Current);
			}
		}

		// Marks the current job as completed
		protected void Complete()
		{
			if(_Current != null)
			{
				_Current.Complete = true;
				Poll();
			}
		}

		protected T Current
		{
			get
			{
				return _Current;
			}
		}
	}
}
