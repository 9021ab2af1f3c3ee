/*
 * A dialog base with one bottom-right OK button. Clicking it raises OnApplyChanges, where
 * subclasses act on the user's input, and then closes the dialog with an OK result.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Bradeto.Gui
{
	public class OkDialog : StandardDialog
	{
		protected System.Windows.Forms.Button button_OK;

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			button_OK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// button_OK
			// 
			button_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			button_OK.Location = new System.Drawing.Point( 205, 236 );
			button_OK.Name = "button_OK";
			button_OK.Size = new System.Drawing.Size( 75, 23 );
			button_OK.TabIndex = 0;
			button_OK.Text = "OK";
			button_OK.UseVisualStyleBackColor = true;
			button_OK.Click += new System.EventHandler( button_OK_Click );
			// 
			// OkDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6, 13 );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 292, 271 );
			this.Controls.Add( button_OK );
			this.Name = "OkDialog";
			this.Text = "OkDialog";
			this.ResumeLayout( false );
		}

		private System.ComponentModel.IContainer components = null;

		#endregion
		public OkDialog()
		{
			InitializeComponent();
		}
		
		private void button_OK_Click(object sender, EventArgs e)
		{
			// The apply step must come first: setting DialogResult on a modally shown form closes
			// it.
			OnApplyChanges( e );
			DialogResult = DialogResult.OK;
		}
	}
}
