using System;
using System.Drawing;
using System.Windows.Forms;

using Bradeto;

namespace Bradeto.Gui
{
	/// <summary>
	/// A standard Form.
	/// </summary>
	public class StandardForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Static reference containing the main window.
		/// </summary>
		private static StandardForm _MainForm = null;
		
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Creates a standard form.
		/// </summary>
		public StandardForm()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Registers as a main form.
		/// </summary>
		protected void RegisterAsMain()
		{
			// Last caller wins: there is one static main form at a time, and nothing in this class
			// clears it when that form is disposed.
			_MainForm = this;
		}
		
		/// <summary>
		/// The main form.
		/// </summary>
		public static StandardForm MainForm
		{
			get
			{
				return _MainForm;
			}
		}
		
		
		/// <summary>
		/// Handles the start of a BeginUpdate on this StandardForm.
		/// </summary>
		/// <remarks>
		/// In the case of non-main forms, BeginUpdate() is automatically
		/// redirected to the MainForm's BeginUpdate(), so this event should
		/// probably be exclusively listened on the main form.
		/// </remarks>
		/// <param name="e"></param>
		private void OnThisBeginLoading(EventArgs e)
		{
			// Only the main form shows the wait cursor. Any other form forwards its outermost busy
			// period to the main form's counter, so the cursor stays until every busy form has
			// ended.
			if (_MainForm == this)
			{
				Cursor = Cursors.WaitCursor;
				// DoEvents lets the cursor change paint before the busy work blocks the message
				// loop. It also dispatches pending input, so handlers can re-enter here.
				System.Windows.Forms.Application.DoEvents();
			}
			else
			{
				// Change the cursor and the application state on the 
				// main form
				MainBeginUpdate();
			}
		}
		
		/// <summary>
		/// Handles the end of an EndUpdate on this StandardForm.
		/// </summary>
		/// <remarks>
		/// In the case of non-main forms, EndUpdate() is automatically
		/// redirected to the MainForm's EndUpdate(), so this event should
		/// probably be exclusively listened on the main form.
		/// </remarks>
		/// <param name="e"></param>
		private void OnThisEndLoading(EventArgs e)
		{
			if (_MainForm == this)
			{
				Cursor = Cursors.Default;
				System.Windows.Forms.Application.DoEvents();
			}
			else
			{
				// Redirect the action of idling on the main form
				MainEndUpdate();
			}
		}
		
		/// <summary>
		/// Begins a Behavioural update on MainForm.
		/// </summary>
		protected internal static void MainBeginUpdate()
		{
			// With no main form registered, forwarded busy periods are dropped.
			if (_MainForm != null)
			{
				_MainForm.BeginUpdate();
			}
		}
		
		/// <summary>
		/// Ends a Behavioural update on MainForm.
		/// </summary>
		protected internal static void MainEndUpdate()
		{
			if (_MainForm != null)
			{
				_MainForm.EndUpdate();
			}
		}
		
		/// <summary>
		/// Handling of the OnLoad.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// This runs after base.OnLoad, so Load handlers run first, and Name is read at this
			// point rather than at construction.
			ObservableObjects.Add(this, this.Name, "Forms");
		}
		
		#region Designer generated code
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "StandardForm";
		}
		#endregion
		
		#region IDisposable Members

		/// <summary>
		/// Raises BeforeDisposing, then releases the components.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// BeforeDisposing fires only on an explicit Dispose, and before the components are
			// released, so listeners still see them.
			if (disposing) DoBeforeDisposing();
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Occurs just before disposing.
		/// </summary>
		public event EventHandler BeforeDisposing;

		/// <summary>
		/// Raises the BeforeDisposing event.
		/// </summary>
		protected void DoBeforeDisposing()
		{
			OnBeforeDisposing( EventArgs.Empty );
		}
		/// <summary>
		/// Overridable OnBeforeDisposing
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnBeforeDisposing(EventArgs e)
		{
			if (this.BeforeDisposing != null)
			{
				this.BeforeDisposing(this, e);
			}
		}

		#endregion

		#region ISuspendable Members

		int _Loading = 0;

		/// <summary>
		/// Begins the update.
		/// </summary>
		public void BeginUpdate()
		{
			// Only the outermost pair raises events: Begin, Begin, End, End gives one BeginLoading
			// and one EndLoading. Calls must balance, because an extra EndUpdate leaves the count
			// at -1 and the next BeginUpdate then raises nothing.
			if (_Loading++ == 0)
			{
				DoBeginLoading();
			}
		}

		/// <summary>
		/// Ends the update.
		/// </summary>
		public void EndUpdate()
		{
			if (--_Loading == 0)
			{
				DoEndLoading();
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is loading.
		/// </summary>
		/// <value><c>true</c> if this instance is loading; otherwise, <c>false</c>.</value>
		[System.ComponentModel.Browsable( false )]
		public bool Loading
		{
			get
			{
				return _Loading > 0;
			}
		}

		/// <summary>
		/// Occurs when the control starts loading or performing some behaviour.
		/// </summary>
		public event EventHandler BeginLoading;
		/// <summary>
		/// Raises the BeginLoading event.
		/// </summary>
		protected void DoBeginLoading()
		{
			OnBeginLoading( EventArgs.Empty );
		}
		/// <summary>
		/// Raises the BeginLoading event.
		/// </summary>
		protected virtual void OnBeginLoading(EventArgs e)
		{
			// The cursor change or redirect runs before subscribers are told.
			OnThisBeginLoading( e );
			
			if (this.BeginLoading != null)
			{
				this.BeginLoading(this, e);
			}
		}

		/// <summary>
		/// Occurs when the control finishes loading or performing some behaviour.
		/// </summary>
		public event EventHandler EndLoading;
		/// <summary>
		/// Raises the EndLoading event.
		/// </summary>
		protected void DoEndLoading()
		{
			OnEndLoading( EventArgs.Empty );
		}
		/// <summary>
		/// Raises the EndLoading event.
		/// </summary>
		protected virtual void OnEndLoading(EventArgs e)
		{
			OnThisEndLoading( e );
			
			if (this.EndLoading != null)
			{
				this.EndLoading(this, e);
			}
		}

		#endregion
	}
}
