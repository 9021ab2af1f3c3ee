using System;
using System.Threading;

namespace Bradeto
{
	/// <summary>
	/// Provides a simple facility to encapsulate asynchronous calculations within a thread and synchronize them
	/// with the UI thread. For a nominal implementation, subclasses must override <see cref="DoPayload"/>
	/// and <see cref="DoReportFailure"/>.
	/// <para>
	/// To schedule and run the thread, the <see cref="Run"/> method must be called from the UI thread. When
	/// the thread is complete, call-backs are guaranteed to be made to the UI thread for reporting results
	/// and to schedule subsequent thread activity.
	/// </para>
	/// </summary>
	public abstract class SynchronizedThread
	{
		/// <summary>
		/// Creates a new <see cref="SynchronizedThread"/>.
		/// </summary>
		protected SynchronizedThread()
		{
		}

		/// <summary>
		/// Computes the result of the thread. This method executes in its own thread and must be overridden by
		/// subclasses to implement whatever algorithm must be performed deferred from the UI thread.
		/// <para>
		/// With help from <see cref="DoReportSuccess"/>, implementations should achieve all intended results
		/// and synchronous calculations to give to the UI thread. Note that calls to <see cref="DoReportSuccess"/>
		/// and <see cref="DoReportFailure"/> are guaranteed to be made synchronously with respect to the UI
		/// thread.
		/// </para>
		/// </summary>
		protected abstract void DoPayload();

		/// <summary>
		/// Reports a <see cref="Exception"/> from the payload. This method occurs in the UI thread and must be
		/// overridden to report or log thrown exceptions.
		/// </summary>
		/// 
		/// <param name="aFailure">The failure instance.</param>
		protected abstract void DoReportFailure(Exception aFailure);

		/// <summary>
		/// After the payload is completed successfully, this method is called in the UI thread to record any
		/// synchronized outcomes that must subsequently accompany changes in the interface. The default 
		/// implementation does nothing.
		/// </summary>
		protected virtual void DoReportSuccess()
		{
		}

		/// <summary>
		/// This method is called after the payload is completed in the UI thread after <see cref="DoPayload"/>
		/// and either <see cref="DoReportSuccess"/> or <see cref="DoReportFailure"/>. This is the opportunity
		/// in the UI thread to schedule more work, for example. The default
		/// implementation does nothing.
		/// </summary>
		protected virtual void DoReportComplete()
		{
		}

		/// <summary>
		/// After successful completion, the success is reported within the synchronization context corresponding
		/// to the UI thread.
		/// </summary>
		/// 
		/// <param name="o">This parameter is unused.</param>
		private void SyncSuccess(object o)
		{
			DoReportSuccess();
		}

		/// <summary>
		/// If an exception is thrown from within the payload, the exception is reported to the UI thread.
		/// </summary>
		/// 
		/// <param name="o">The exception thrown by the payload.</param>
		private void SyncFailure(object o)
		{
			DoReportFailure((Exception) o);
		}

		/// <summary>
		/// The synchronization context serving to run completion functions back in the main thread,
		/// captured by <see cref="Run"/>. A thread with no context gets the default one, which runs
		/// the call-backs in the pooled thread.
		/// </summary>
		private SynchronizationContext _MainThread;

		/// <summary>
		/// Finish the processing in the UI thread with <see cref="DoReportComplete"/>.
		/// </summary>
		/// 
		/// <param name="o">This parameter is unused.</param>
		private void SyncComplete(object o)
		{
			DoReportComplete();
		}

		/// <summary>
		/// The thread function called in the thread pool. After computation is completed, either an appropriate
		/// success or failure function is called from context in the main thread.
		/// </summary>
		/// 
		/// <param name="unused">This parameter is unused.</param>
		private void Payload(object unused)
		{
			// Every Send goes to the context captured by Run, so Run must be called from the UI
			// thread.
			try
			{
				// The inner try turns an exception from the payload or from the success report
				// into a failure report.
				try
				{
					DoPayload();
					// Send blocks this pooled thread until DoReportSuccess returns on the UI
					// thread, so the reports never overlap.
					_MainThread.Send(new SendOrPostCallback(SyncSuccess), null);
				}
				catch (Exception ex)
				{
					// The exception is passed as the Send state and cast back in SyncFailure.
					_MainThread.Send(new SendOrPostCallback(SyncFailure), ex);
				}
			}
			finally
			{
				// The finally makes this run after either outcome, even if reporting the failure
				// throws, and only after the earlier Send has returned.
				_MainThread.Send(new SendOrPostCallback(SyncComplete), null);
			}
		}

		/// <summary>
		/// Launches the thread. This method calls the payload function in a separate thread pool, and later
		/// calls one of the call-backs <see cref="DoReportSuccess"/> or <see cref="DoReportFailure"/> in the
		/// UI thread.
		/// </summary>
		public void Run()
		{
			// Returns at once; each call queues another run, so two calls may execute DoPayload
			// concurrently.
			_MainThread = SynchronizationContext.Current ?? new SynchronizationContext();
			ThreadPool.QueueUserWorkItem(new WaitCallback(Payload));
		}
	}

}
