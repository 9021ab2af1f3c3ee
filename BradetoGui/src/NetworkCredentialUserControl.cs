/*
 * Shows a requestor's resource name and takes a user name, password and domain for it. Attach must
 * come before Submit: it stores the requestor and fills the known fields, and Submit builds a
 * NetworkCredential from the three boxes and passes it to that requestor.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.Drawing;
using Bradeto;

namespace Bradeto.Gui
{
	/// <summary>
	/// Asks for the user name, password and domain of the resource that a requestor needs.
	/// </summary>
	public class NetworkCredentialUserControl : StandardUserControl
	{
		private System.Windows.Forms.Label label_Resource;
		private System.Windows.Forms.Label label_UserName;
		private System.Windows.Forms.Label label_Password;
		private System.Windows.Forms.Label label_Domain;
		private System.Windows.Forms.TextBox textBox_UserName;
		private System.Windows.Forms.TextBox textBox_Password;
		private System.Windows.Forms.TextBox textBox_Domain;

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			label_Resource = new System.Windows.Forms.Label();
			label_UserName = new System.Windows.Forms.Label();
			label_Password = new System.Windows.Forms.Label();
			label_Domain = new System.Windows.Forms.Label();
			textBox_UserName = new System.Windows.Forms.TextBox();
			textBox_Password = new System.Windows.Forms.TextBox();
			textBox_Domain = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// label_Resource
			// 
			label_Resource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			label_Resource.Location = new System.Drawing.Point( 0, 0 );
			label_Resource.Name = "label_Resource";
			label_Resource.Size = new System.Drawing.Size( 268, 17 );
			// 
			// label_UserName
			// 
			label_UserName.Location = new System.Drawing.Point( 0, 20 );
			label_UserName.Name = "label_UserName";
			label_UserName.Size = new System.Drawing.Size( 70, 17 );
			label_UserName.Text = "User name";
			// 
			// textBox_UserName
			// 
			textBox_UserName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			textBox_UserName.Location = new System.Drawing.Point( 76, 18 );
			textBox_UserName.Name = "textBox_UserName";
			textBox_UserName.Size = new System.Drawing.Size( 192, 20 );
			textBox_UserName.TabIndex = 0;
			// 
			// label_Password
			// 
			label_Password.Location = new System.Drawing.Point( 0, 41 );
			label_Password.Name = "label_Password";
			label_Password.Size = new System.Drawing.Size( 70, 17 );
			label_Password.Text = "Password";
			// 
			// textBox_Password
			// 
			textBox_Password.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			textBox_Password.Location = new System.Drawing.Point( 76, 39 );
			textBox_Password.Name = "textBox_Password";
			textBox_Password.Size = new System.Drawing.Size( 192, 20 );
			textBox_Password.TabIndex = 1;
			textBox_Password.UseSystemPasswordChar = true;
			// 
			// label_Domain
			// 
			label_Domain.Location = new System.Drawing.Point( 0, 62 );
			label_Domain.Name = "label_Domain";
			label_Domain.Size = new System.Drawing.Size( 70, 17 );
			label_Domain.Text = "Domain";
			// 
			// textBox_Domain
			// 
			textBox_Domain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			textBox_Domain.Location = new System.Drawing.Point( 76, 60 );
			textBox_Domain.Name = "textBox_Domain";
			textBox_Domain.Size = new System.Drawing.Size( 192, 20 );
			textBox_Domain.TabIndex = 2;
			// 
			// NetworkCredentialUserControl
			// 
			this.Controls.Add( label_Resource );
			this.Controls.Add( label_UserName );
			this.Controls.Add( textBox_UserName );
			this.Controls.Add( label_Password );
			this.Controls.Add( textBox_Password );
			this.Controls.Add( label_Domain );
			this.Controls.Add( textBox_Domain );
			this.Name = "NetworkCredentialUserControl";
			this.Size = new System.Drawing.Size( 268, 80 );
			this.ResumeLayout( false );
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Set by Attach and used by Submit; it is null until Attach has run.
		/// </summary>
		private IHasNetworkCredential _Requestor;

		public NetworkCredentialUserControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shows the requestor's resource and fills in the user name and domain it already has.
		/// </summary>
		public void Attach(IHasNetworkCredential aRequestor)
		{
			_Requestor = aRequestor;
			label_Resource.Text = aRequestor.ResourceName;
			textBox_UserName.Text = aRequestor.UserName;
			// The password box is not filled, since the requestor exposes only a resource name,
			// user name and domain.
			textBox_Domain.Text = aRequestor.Domain;
		}

		/// <summary>
		/// Hands the typed credential to the requestor.
		/// </summary>
		public void Submit()
		{
			_Requestor.SetCredential( new NetworkCredential( textBox_UserName.Text, textBox_Password.Text, textBox_Domain.Text ) );
		}
	}
}
