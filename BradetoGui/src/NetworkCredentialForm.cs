/*
 * A login dialog that puts a NetworkCredentialUserControl above the inherited OK button and ties
 * both to one IHasNetworkCredential requestor. Call Attach before showing the form so the form and
 * its control share that requestor. When changes are applied, the control's Submit runs. When the
 * form is disposed, the requestor is removed from InteractiveTasks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Bradeto;

namespace Bradeto.Gui
{
	/// <summary>
	/// A simple "Login needed" form.
	/// </summary>
	public class NetworkCredentialForm : UserAttentionForm
	{
		private NetworkCredentialUserControl userControl_NetworkCredential;

		#region Disposable pattern

		/// <summary>
		/// Any clean up operations should go here.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			userControl_NetworkCredential = new NetworkCredentialUserControl();
			this.SuspendLayout();
			//
			// button_OK
			//
			button_OK.Location = new System.Drawing.Point( 124, 98 );
			//
			// userControl_NetworkCredential
			//
			userControl_NetworkCredential.AllowDragStart = true;
			userControl_NetworkCredential.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			userControl_NetworkCredential.Location = new System.Drawing.Point( 12, 12 );
			userControl_NetworkCredential.MaximumSize = new System.Drawing.Size( 500, 80 );
			userControl_NetworkCredential.MinimumSize = new System.Drawing.Size( 180, 80 );
			userControl_NetworkCredential.Name = "userControl_NetworkCredential";
			userControl_NetworkCredential.Size = new System.Drawing.Size( 268, 80 );
			userControl_NetworkCredential.TabIndex = 2;
			//
			// NetworkCredentialForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6, 13 );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 292, 128 );
			this.Controls.Add( this.userControl_NetworkCredential );
			this.Name = "NetworkCredentialForm";
			this.Text = "Login needed";
			this.Controls.SetChildIndex( this.userControl_NetworkCredential, 0 );
			this.Controls.SetChildIndex( this.button_OK, 0 );
			this.ResumeLayout( false );
		}

		private System.ComponentModel.IContainer components = null;

		#endregion
		
		private IHasNetworkCredential _Requestor;
		
		public NetworkCredentialForm()
		{
			InitializeComponent();
		}
		
		public void Attach(IHasNetworkCredential aRequestor)
		{
			_Requestor = aRequestor;
			// The form keeps its own reference because OnBeforeDisposing needs the same requestor
			// after the control has been given it.
			userControl_NetworkCredential.Attach( aRequestor );
		}
		
		protected override void OnBeforeDisposing( EventArgs e )
		{
			base.OnBeforeDisposing( e );
			// If Attach was never called, null is passed to Remove.
			InteractiveTasks.Remove( _Requestor );
		}
		
		protected override void OnApplyChanges( EventArgs e )
		{
			base.OnApplyChanges( e );
			
			userControl_NetworkCredential.Submit();
		}
	}
}
