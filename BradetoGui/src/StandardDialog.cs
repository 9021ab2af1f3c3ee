using System;
using System.Windows.Forms;

namespace Bradeto.Gui
{
	/// <summary>
	/// A StandardForm shown as a dialog: fixed border, no minimize or maximize box, centered on its
	/// parent and kept out of the task bar.
	/// </summary>
	public class StandardDialog : StandardForm
	{
		public StandardDialog()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>
		/// Called when the user accepts the dialog, before it closes; subclasses apply their
		/// changes here.
		/// </summary>
		protected virtual void OnApplyChanges(EventArgs e)
		{
		}
	}
}
