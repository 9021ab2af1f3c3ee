/*
 * Control base class that raises a BeforeDisposing event during explicit disposal, before its own
 * components field and the base control are disposed.
 */
using System;
using System.Windows.Forms;

namespace Bradeto.Gui
{
	public class DisposeMixin : Control
	{
		protected override void Dispose(bool disposing)
		{
			// The event fires only when disposing is true, not from a finalizer.
			if (disposing) DoBeforeDisposing();
			if (disposing && (components != null)) components.Dispose();

            base.Dispose(disposing);
        }

		public event EventHandler BeforeDisposing;
		protected void DoBeforeDisposing()
		{
			OnBeforeDisposing(EventArgs.Empty);
		}

		protected virtual void OnBeforeDisposing(EventArgs e)
		{
			if (this.BeforeDisposing!=null) this.BeforeDisposing(this, e);
		}

		System.IDisposable components = null;
	}
}
