using System.Windows.Forms;

namespace Bradeto.Gui
{
	partial class PropertyDialog : OkDialog
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.propertyGrid = new PropertyGrid();
			this.SuspendLayout();
			//
			// button_OK
			//
			this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
			// 
			// propertyGrid
			// 
			this.propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.propertyGrid.Location = new System.Drawing.Point(12, 12);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.Size = new System.Drawing.Size(268, 218);
			this.propertyGrid.TabIndex = 1;
			// 
			// PropertyDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(292, 271);
			this.Controls.Add(this.propertyGrid);
			this.Name = "PropertyDialog";
			this.Text = "Properties";
			this.Controls.SetChildIndex(this.propertyGrid, 0);
			this.Controls.SetChildIndex(this.button_OK, 0);
			this.ResumeLayout(false);

		}
		#endregion

	    private PropertyGrid propertyGrid;

	}
}
