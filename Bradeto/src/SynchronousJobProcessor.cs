using System;

namespace Bradeto
{
  /*
    A job processor that does its job synchronously, and completes it when asked to.
  */
	public abstract class SynchronousJobProcessor<T> : JobProcessor<T> where T : Job
	{
		// Processes the job, then marks it as completed
		protected override void Process(T aJob)
		{
			try
			{
				DoProcess(aJob);
			}
			catch(Exception e)
			{
				DeclareFailed(e);
			}
			
      // Complete is reached even after a failure, so a failed job is still marked complete.
      Complete();
		}
		protected abstract void DoProcess(T aJob);

		protected override void DoOpen() // Abstract method override
		{
			DeclareOpen();
		}

		protected override void DoClose() // Abstract method override
		{
			DeclareClosed();
		}
	}
}
