/*
 * Nesting counter for update calls: BeginLoading is raised only by the first BeginUpdate, and
 * EndLoading only when EndUpdate brings the count back to zero.
 */
using System;

namespace Bradeto.Gui
{
	// loading reference counter

	public class LoadingMixin
	{
		int _Loading = 0;

		public void BeginUpdate()
		{
			if (_Loading++==0) DoBeginLoading();
		}

		public void EndUpdate()
		{
			// For example, Begin, Begin, End, End raises BeginLoading on the first call and
			// EndLoading on the last; the calls in between raise nothing.
			if (--_Loading==0) DoEndLoading();
		}

		[System.ComponentModel.Browsable(false)]
		public bool Loading { get { return _Loading>0; } }

		public event EventHandler BeginLoading;
		protected void DoBeginLoading()
		{
			OnBeginLoading(EventArgs.Empty);
		}

		protected virtual void OnBeginLoading(EventArgs e)
		{
			if (this.BeginLoading!=null) this.BeginLoading(this, e);
		}

		public event EventHandler EndLoading;
		protected void DoEndLoading()
		{
			OnEndLoading(EventArgs.Empty);
		}

		protected virtual void OnEndLoading(EventArgs e)
		{
			if (this.EndLoading!=null) this.EndLoading(this, e);
		}
	}
}
