/*
 * Borderless form that stays off the taskbar and hides itself once activated, so it can receive
 * window messages unseen. Each message is handled by the base form first, then passed by reference
 * to WndProcMessageArrived subscribers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Bradeto.Gui
{
	public delegate void WndProcCallback(ref Message m);

	public class InvisibleForm: Form
	{
		public InvisibleForm()
		{
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			ShowIcon = false;
			FormBorderStyle = FormBorderStyle.None;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.Size = new Size(5,5);
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			this.Visible = false;
		}

		private WndProcCallback _MessageArrived;

		public event WndProcCallback WndProcMessageArrived
		{
			// Each handler is combined into one multicast delegate, which calls subscribers in the
			// order they were added.
			add { _MessageArrived = (WndProcCallback)Delegate.Combine(_MessageArrived, value); }
			remove { _MessageArrived = (WndProcCallback)Delegate.Remove(_MessageArrived, value); }
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			if (_MessageArrived!=null)
			{
				_MessageArrived(ref m);
			}
		}

	}
}
