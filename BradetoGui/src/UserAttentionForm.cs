using System;
using System.Windows.Forms;
using System.Drawing;

using Bradeto;

namespace Bradeto.Gui
{
	public class UserAttentionForm : OkCancelDialog, IUserAttentionRequired
	{
		private System.ComponentModel.IContainer components = null;
		
		public UserAttentionForm()
		{
			InitializeComponent();
		}
		
		public string ShortDescription
		{
			get
			{
				return Text;
			}
		}
		
		/// <summary>
		/// Shows the form modally and always disposes it afterwards, so each instance is shown
		/// once. A failure while showing is logged and Discard is called instead of rethrowing.
		/// </summary>
		public virtual void DisplayToUser()
		{
			try
			{
				ShowDialog();
			}
			catch (Exception ex)
			{
				GlobalLog.Log( ex );
				Discard();
			}
			finally
			{
				Dispose();
			}
		}
		
		/// <summary>
		/// Hook for subclasses; it does nothing here.
		/// </summary>
		public virtual void Discard()
		{
		}
		
		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "UserAttentionForm";
		}
		
		#endregion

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
	}
}
