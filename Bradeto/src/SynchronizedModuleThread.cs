using System;

namespace Bradeto
{
	/// <summary>
	/// Provides a synchronized thread facility targeted to the computing framework.
	/// </summary>
	public abstract class SynchronizedModuleThread : SynchronizedThread
	{
		/// <summary>
		/// The <see cref="ComputingModule"/> to operate on.
		/// </summary>
		private ComputingModule _Module;

		/// <summary>
		/// Creates a new <see cref="SynchronizedModuleThread"/> as a wrapper for a <see cref="ComputingModule"/>.
		/// </summary>
		/// 
		/// <param name="aModule">The <see cref="ComputingModule"/> to wrap.</param>
		public SynchronizedModuleThread(ComputingModule aModule)
		{
			// Failures from this thread are handed to this module, so it must be set before Run.
			_Module = aModule;
		}

		/// <summary>
		/// Gets the <see cref="ComputingModule"/> on which to operate.
		/// </summary>
		public ComputingModule Module
		{
			get
			{
				return _Module;
			}
		}

		/// <summary>
		/// Propogates a failure back to the <see cref="ComputingModule"/>, thus deferring the responsibility
		/// for the interface behavior on to the context of the module.
		/// </summary>
		/// 
		/// <param name="aFailure">The <see cref="Exception"/> instance.</param>
		protected override void DoReportFailure(Exception aFailure)
		{
			// Runs on the UI thread through Send, so the module handles the failure there.
			_Module.DeclareFailed(aFailure);
		}
	}
}
