/*
 * Dialog that shows an object's properties in a property grid, with OK setting the dialog result.
 */
using System;
using System.Windows.Forms;

namespace Bradeto.Gui
{
	public partial class PropertyDialog : OkDialog
	{
		public PropertyDialog()
		{
			InitializeComponent();
		}

		public void ShowObject(Object o)
		{
			// The grid edits the given object itself.
			this.propertyGrid.SelectedObject = o;
		}

		public void ShowReadonlyObject(Object o)
		{
			ShowObject(o);
		}

		private void button_OK_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}
	}
}
