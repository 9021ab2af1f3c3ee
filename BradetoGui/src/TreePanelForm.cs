/*
 * Builds a base form whose docked layout subclasses fill through the protected panels and tree;
 * its disposal runs before StandardForm's.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Bradeto.Gui
{
	/// <summary>
	/// A top strip sits over a split. The left side holds the tree under its own header strip, and
	/// the right side holds the content under another.
	/// </summary>
	public class TreePanelForm : StandardForm
	{
		#region Wincontrols
		/// <summary>
		/// Only the panels are protected for subclasses; the splitter stays private.
		/// </summary>
		private System.Windows.Forms.SplitContainer panel_Splitter;
		/// <summary>
		/// Subclasses add their controls here; panel_Content and treeView fill whatever space their
		/// header strips leave.
		/// </summary>
		protected System.Windows.Forms.Panel panel_Content;
		protected System.Windows.Forms.Panel panel_Top;
		protected System.Windows.Forms.TreeView treeView;
		protected System.Windows.Forms.Panel panel_TreeTop;
		protected System.Windows.Forms.Panel panel_ContentTop;
		#endregion

		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// The StandardForm constructor runs first and sets Text, which this InitializeComponent
		/// then replaces with "TreePanelForm".
		/// </summary>
		public TreePanelForm()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// BeforeDisposing is raised by base.Dispose, so only after this level's cleanup.
		/// </summary>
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
			panel_Top = new System.Windows.Forms.Panel();
			panel_Splitter = new System.Windows.Forms.SplitContainer();
			treeView = new System.Windows.Forms.TreeView();
			panel_TreeTop = new System.Windows.Forms.Panel();
			panel_ContentTop = new System.Windows.Forms.Panel();
			panel_Content = new System.Windows.Forms.Panel();
			panel_Splitter.Panel1.SuspendLayout();
			panel_Splitter.Panel2.SuspendLayout();
			panel_Splitter.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel_Top
			// 
			panel_Top.Dock = System.Windows.Forms.DockStyle.Top;
			panel_Top.Location = new System.Drawing.Point( 0, 0 );
			panel_Top.Name = "panel_Top";
			panel_Top.Size = new System.Drawing.Size( 292, 24 );
			panel_Top.TabIndex = 0;
			// 
			// panel_Splitter
			// 
			panel_Splitter.Dock = System.Windows.Forms.DockStyle.Fill;
			panel_Splitter.Location = new System.Drawing.Point( 0, 24 );
			panel_Splitter.Name = "panel_Splitter";
			// 
			// panel_Splitter.Panel1
			// 
			panel_Splitter.Panel1.Controls.Add( treeView );
			panel_Splitter.Panel1.Controls.Add( panel_TreeTop );
			// 
			// panel_Splitter.Panel2
			// 
			panel_Splitter.Panel2.Controls.Add( panel_Content );
			panel_Splitter.Panel2.Controls.Add( panel_ContentTop );
			panel_Splitter.Size = new System.Drawing.Size( 292, 242 );
			panel_Splitter.SplitterDistance = 97;
			panel_Splitter.TabIndex = 1;
			// 
			// treeView
			// 
			treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			treeView.Location = new System.Drawing.Point( 0, 24 );
			treeView.Name = "treeView";
			treeView.Size = new System.Drawing.Size( 97, 218 );
			treeView.TabIndex = 1;
			// 
			// panel_TreeTop
			// 
			panel_TreeTop.Dock = System.Windows.Forms.DockStyle.Top;
			panel_TreeTop.Location = new System.Drawing.Point( 0, 0 );
			panel_TreeTop.Name = "panel_TreeTop";
			panel_TreeTop.Size = new System.Drawing.Size( 97, 24 );
			panel_TreeTop.TabIndex = 0;
			// 
			// panel_ContentTop
			// 
			panel_ContentTop.Dock = System.Windows.Forms.DockStyle.Top;
			panel_ContentTop.Location = new System.Drawing.Point( 0, 0 );
			panel_ContentTop.Name = "panel_ContentTop";
			panel_ContentTop.Size = new System.Drawing.Size( 191, 24 );
			panel_ContentTop.TabIndex = 0;
			// 
			// panel_Content
			// 
			panel_Content.Dock = System.Windows.Forms.DockStyle.Fill;
			panel_Content.Location = new System.Drawing.Point( 0, 24 );
			panel_Content.Name = "panel_Content";
			panel_Content.Size = new System.Drawing.Size( 191, 218 );
			panel_Content.TabIndex = 1;
			// 
			// TreePanelForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6, 13 );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 292, 266 );
			this.Controls.Add( panel_Splitter );
			this.Controls.Add( panel_Top );
			this.Name = "TreePanelForm";
			this.Text = "TreePanelForm";
			panel_Splitter.Panel1.ResumeLayout( false );
			panel_Splitter.Panel2.ResumeLayout( false );
			panel_Splitter.ResumeLayout( false );
			this.ResumeLayout( false );
		}
		#endregion
	}
}
