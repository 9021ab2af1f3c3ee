/*
 * Module that creates a hidden form on open and subscribes to its window messages; on close it
 * unsubscribes and disposes the form.
 */
using System.Windows.Forms;

namespace Bradeto.Gui
{
	public class DriveChangeDetector: ComputingModule
	{
		private InvisibleForm _Form;

		protected override void DoOpen()
		{
			_Form = new InvisibleForm();
			_Form.WndProcMessageArrived += new WndProcCallback(_Form_WndProcMessageArrived);
			base.DeclareOpen();
		}

		protected override void DoClose()
		{
			if (_Form != null)
			{
				_Form.WndProcMessageArrived -= new WndProcCallback(_Form_WndProcMessageArrived);
				_Form.Dispose();
			}
			// The field is cleared so a later close skips disposal.
			_Form = null;
			base.DeclareClosed();
		}

		void _Form_WndProcMessageArrived(ref Message m)
		{
		}
	}
}
