namespace Bradeto
{
	using System;
        using System.Threading;

    /*
      A polled computing module having the capability to execute one single payload at a time.
     */
	public abstract class PayloadComputingModule : PolledComputingModule
	{
                /// <summary>
                /// This is captured from the polling thread each time a payload thread starts. A
                /// thread with no SynchronizationContext gets the default one, which runs Send at
                /// once and Post on the thread pool.
                /// </summary>
                private SynchronizationContext _MainThread;
                private bool _PayloadPending;
		private bool _Asynchronous; // Is this item synchronous or asynchronous?
		private bool _FastReschedule;
		private Exception _ThreadException;
		private Thread _Thread;

                #region Properties
                /*
                    Is this module to execute its payload asynchronously (i.e. in a separate thread)? Or does it do it synchonously? 
                    The Asynchronous property can only be set while the module is not working.
                 */
                    
		public bool Asynchronous
		{
			get
			{
				return _Asynchronous;
			}

			protected set
			{
				// Changing mode while a payload is still running would make DoFinalizePayload read
				// the new mode and not the one the run started with.
				if( _PayloadPending )
					throw new ThreadStateException();
				_Asynchronous = value;
			}
		}

		/// <summary>
		/// When true, an asynchronous module starts its next payload as soon as the last one has
		/// finished, without waiting for the next poll.
		/// </summary>
		public bool FastReschedule
		{
			get
			{
				return _FastReschedule;
			}

			protected set
			{
				_FastReschedule = value;
			}
		}
		#endregion
	
                #region PayloadThread

		/*
                    The payload processing thread  
                 */
		private void PayloadThread()
		{
			try
			{
				DoProcessPayload();
			}
			catch(Exception e)
			{
				// Send blocks the worker thread until the main thread has handled the error, so
				// _ThreadException is still set when SyncPayloadError reads it.
				ReportPayloadError(e);
			}
			finally
			{
				ReportFinalizePayload();
			}
		}

		// Reports a payload error from the working thread.
		private void ReportPayloadError(Exception e)
		{
			_ThreadException = e;
			_MainThread.Send(SyncPayloadError,e);
		}

		/*
                    Synchronizes the payload error with the main thread.
                 */
		private void SyncPayloadError(Object o)
		{
			DoPayloadError(_ThreadException);
		}

		/*
                    Reports the conclusion of Payload processing from the processing thread.
                 */
		private void ReportFinalizePayload()
		{
			// This runs after any error report, because Send in ReportPayloadError has already
			// returned.
			_ThreadException = null;
			_MainThread.Post(SyncFinalizePayload, null);
		}

                /*
                    Synchronizes the end of payload processing with the main thread.
                    **WARNING** This uses a Posted (Asynchronous) request instead of a
                            send (Synchronous) since the thread that has reached this point
                            will be destroyed when this method concludes. Any synchronous
                            call from the eventhandlers of DoFinalizePayload would 
                            cause a deadlock.
                 */
		private void SyncFinalizePayload(Object o)
		{
			DoFinalizePayload();
		}
                #endregion

                #region Overrides
                /*
                   The periodic poll performs the payload. 
                 */
		protected override void DoPoll() // Abstract method override
		{
			// At most one payload runs at a time. A poll that comes while one is pending does
			// nothing.
			if(!_PayloadPending) // A payload is not being processed or has finished processing already.
				if(InitializePayload()) // Prepare the new payload to be processed
				{
					// This is set before the thread starts, so a poll that comes at once does not
					// start a second payload.
					_PayloadPending = true;
					if(_Asynchronous)
					{
						_MainThread = SynchronizationContext.Current ?? new SynchronizationContext();
						_Thread = new Thread(PayloadThread);
						_Thread.Start();
					}
					else // Synchronous operation
					{
						try
						{
							DoProcessPayload();
						}
						catch(Exception e)
						{
							DoPayloadError(e);
						}
						finally
						{
							DoFinalizePayload();
						}
					}



				}
		}

                /*
                  Processes the module's payload.
                 */
		private void DoProcessPayload()
		{
			ProcessPayload();
		}

                /*
                  Calls the PayloadError method of descendants to handle errors.
                 */
		private void DoPayloadError(Exception e)
		{
			try
			{
				PayloadError(e);
			}
			catch(Exception ee)
			{
				DeclareFailed(ee);
			}
		}

                /*
                  Handles the end-of-processing of the payload.
                 */
		private void DoFinalizePayload()
		{
			// This is cleared first, so that a DoPoll called below, or a Close, sees that no
			// payload is running.
			_PayloadPending = false;
			// DoClose puts off DeclareClosed while a payload is pending. Here the deferred close
			// is finished once the payload is done.
			if(IsClosing)
				DeclareClosed();
			try
			{
				FinalizePayload();
				// FastReschedule only applies to asynchronous runs. In synchronous mode
				// DoFinalizePayload is already running inside DoPoll.
				if(_Asynchronous && _FastReschedule && IsOpen)
					DoPoll();
			}
			catch(Exception e)
			{
				DeclareFailed(e);
			}
		}
		#endregion

                #region Methods in subordinated to override
                /*
                 * Prepares for the  payload, by setting any temporal variables or links assigned by descendants.
                 */
                protected virtual bool InitializePayload()
		{
			// By default there is never a payload to run. Descendants return true once they have
			// work ready.
			return false;
		}

                /*
                 * Processes the payload. Non-synchronized. It must provide all it needs for asynchronous processing, 
                 * such as serializing and/or copying the payload to thread-local variables as soon as it is called.
                 */
                protected virtual void ProcessPayload()
		{
		}
		
		/*
                   Processes changes to the module after the completion of payload processing, in a synchronized call.
                 */
                protected virtual void FinalizePayload()
		{
		}

		/*
                    Handles payload errors. By default the exception is raised again.
                 */
		protected virtual void PayloadError(Exception e)
		{
			// A rethrown error is caught by DoPayloadError and passed to DeclareFailed.
			throw e;
		}

		#endregion
                #region Lifecycle management
		protected override void DoOpen()
		{
			DeclareOpen();
		}
                
                protected override void DoClose()
		{
			// When a payload is pending, the close finishes later in DoFinalizePayload.
			if(!_PayloadPending)
				DeclareClosed();
		}
		#endregion
	}
}
