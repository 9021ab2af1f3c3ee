using System;
using System.Windows.Forms;
using System.Drawing;

namespace Bradeto.Gui
{
	/// <summary>
	/// An OkDialog with a Cancel button, which closes the dialog without applying changes.
	/// </summary>
	public class OkCancelDialog : OkDialog
	{
		protected System.Windows.Forms.Button button_Cancel;

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			button_Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// button_OK
			// 
			button_OK.Location = new System.Drawing.Point( 124, 236 );
			// 
			// button_Cancel
			// 
			button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			button_Cancel.Location = new System.Drawing.Point( 205, 236 );
			button_Cancel.Name = "button_Cancel";
			button_Cancel.Size = new System.Drawing.Size( 75, 23 );
			button_Cancel.TabIndex = 1;
			button_Cancel.Text = "Cancel";
			button_Cancel.UseVisualStyleBackColor = true;
			// 
			// OkCancelDialog
			// 
			this.CancelButton = button_Cancel;
			this.Controls.Add( button_Cancel );
			this.Name = "OkCancelDialog";
			this.Text = "OkCancelDialog";
			this.ResumeLayout( false );
		}
		#endregion

		public OkCancelDialog()
		{
			InitializeComponent();
		}
	}
}
