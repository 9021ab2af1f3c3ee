/*
 * A UserControl base that starts drag-and-drop after a left-button press once the pointer moves
 * more than 5 pixels or leaves the control. Subclasses supply the data through OnDragStart. Mouse
 * events from the control and from any child passed to InterceptDragDrop feed the same private
 * handlers and share one recorded press. Nested BeginUpdate/EndUpdate calls are counted, and the
 * outermost pair is forwarded to the main StandardForm.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Bradeto;

namespace Bradeto.Gui
{
	/// <summary>
	/// A standard UserControl implementing common functionalities (auto drag-drop handling for instance).
	/// </summary>
	public class StandardUserControl : System.Windows.Forms.UserControl
	{
		private MouseEventArgs _LastMouseDown = null;
		/// <summary>
		/// These are static, so all instances share the cursors of the most recent drag.
		/// </summary>
		protected static Cursor _DragCursor;
		protected static Cursor _TransparentCursor;
		
		protected Cursor BuildCursor(MouseEventArgs e, bool aDisabled)
		{
			return DragAdapter.BuildCursor( this, e, aDisabled );
		}
		
		private void drag_MouseMove(MouseEventArgs e)
		{
			if (_LastMouseDown != null)
			{
				// Example: a press at (10,10) and a move to (13,13) give 3+3 = 6, which is over 5,
				// so the drag starts; a move to (12,13) gives 5, which is not.
				int lManhattanDistance = Math.Abs( e.X - _LastMouseDown.X ) + Math.Abs( e.Y - _LastMouseDown.Y );
				
				if (lManhattanDistance > 5)
				{
					DoDragStart();
				}
			}
		}
		private void drag_MouseDown(MouseEventArgs e)
		{
			// Only a left press is recorded, and only while AllowDragStart is true.
			if (_AllowDragStart && e.Button == MouseButtons.Left)
			{
				_LastMouseDown = e;
			}
		}
		private void drag_MouseUp(MouseEventArgs e)
		{
			_LastMouseDown = null;
		}
		private void drag_MouseLeave(EventArgs e)
		{
			// Leaving the control starts the drag at once, whatever the distance, but only if a
			// press is still recorded.
			DoDragStart();
		}
		protected virtual void OnDragStart(DragStartEventArgs e)
		{
		}
		private void DoDragStart()
		{
			if (_LastMouseDown != null)
			{
				MouseEventArgs lLastMouseDown = _LastMouseDown;
				// The press is cleared before OnDragStart, so each press gives at most one drag
				// attempt, even when the subclass declines.
				_LastMouseDown = null;
				
				DragStartEventArgs lDragEventArgs = new DragStartEventArgs( lLastMouseDown );
				OnDragStart( lDragEventArgs );
				// A subclass declines the drag by leaving DragObject null.
				if (lDragEventArgs.DragObject != null)
				{
					// If the subclass gives no cursors, both are built from the press point: one
					// normal and one in its disabled form.
					_DragCursor = lDragEventArgs.DragCursor == null ? BuildCursor( lLastMouseDown, false ) : lDragEventArgs.DragCursor;
					_TransparentCursor = lDragEventArgs.TransparentCursor == null ? BuildCursor( lLastMouseDown, true ) : lDragEventArgs.TransparentCursor;
					
					DoDragDrop( lDragEventArgs.DragObject, lDragEventArgs.Effects );
				}
			}
		}
		
		public bool AllowDragStart
		{
			get
			{
				return _AllowDragStart;
			}
			set
			{
				_AllowDragStart = value;
			}
		}
		private bool _AllowDragStart = true;

		protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
		{
			base.OnGiveFeedback( e );
			
			// The drag cursor shows while the target accepts some effect; otherwise the
			// transparent cursor shows. If neither is set, the system default cursors stay.
			if (_DragCursor != null && e.Effect != DragDropEffects.None)
			{
				e.UseDefaultCursors = false;
				Cursor.Current = _DragCursor;
			}
			else if (_TransparentCursor != null)
			{
				e.UseDefaultCursors = false;
				Cursor.Current = _TransparentCursor;
			}
		}

		#region Dispoable pattern

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Occurs before disposition.
		/// </summary>
		public event EventHandler BeforeDisposing;
		protected override void Dispose( bool disposing )
		{
			// BeforeDisposing is raised only on explicit disposal, before the components container
			// is released.
			if (disposing) DoBeforeDisposing();
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		protected void DoBeforeDisposing()
		{
			OnBeforeDisposing( EventArgs.Empty );
		}
		protected virtual void OnBeforeDisposing(EventArgs e)
		{
			if (this.BeforeDisposing != null)
			{
				this.BeforeDisposing(this, e);
			}
		}
		#endregion

		#region StandardUserControl Constructor

		public StandardUserControl()
		{
			InitializeComponent();
			AllowDragStart = true;
		}
		
		/// <summary>
		/// Any control's loading is forwarded to the main form's counter. This does nothing if no
		/// form has registered as main.
		/// </summary>
		private void OnThisBeginLoading(EventArgs e)
		{
			StandardForm.MainBeginUpdate();
		}
		
		private void OnThisEndLoading(EventArgs e)
		{
			StandardForm.MainEndUpdate();
		}
		
		#region Drag & drop handling
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown( e );
			drag_MouseDown(e);
		}
		
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove( e );
			drag_MouseMove( e );
		}
		
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp( e );
			drag_MouseUp( e );
		}
		
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave( e );
			drag_MouseLeave( e );
		}
		
		/// <summary>
		/// Without this, a child control receives the mouse and drag events itself, so a press on
		/// it could never start a drag. Each call subscribes again, so calling it twice for one
		/// child doubles the handlers.
		/// </summary>
		protected void InterceptDragDrop(Control aContainedControl)
		{
			this.AllowDrop = true;
			
			aContainedControl.AllowDrop = true;
			aContainedControl.MouseDown += new MouseEventHandler( this.aContainedControl_MouseDown );
			aContainedControl.MouseUp += new MouseEventHandler( this.aContainedControl_MouseUp );
			aContainedControl.MouseLeave += new EventHandler( this.aContainedControl_MouseLeave );
			aContainedControl.MouseMove += new MouseEventHandler( this.aContainedControl_MouseMove );
			aContainedControl.DragEnter += new DragEventHandler( this.aContainedControl_DragEnter );
			aContainedControl.DragDrop += new DragEventHandler( this.aContainedControl_DragDrop );
		}
		private void aContainedControl_MouseMove(object sender, MouseEventArgs e)
		{
			drag_MouseMove( e );
		}
		
		private void aContainedControl_MouseLeave(object sender, EventArgs e)
		{
			drag_MouseLeave( e );
		}
		
		private void aContainedControl_MouseUp(object sender, MouseEventArgs e)
		{
			drag_MouseUp( e );
		}

		private void aContainedControl_DragDrop(object sender, DragEventArgs e)
		{
			// Drops on the child go through this control's OnDragEnter and OnDragDrop, so
			// subclasses handle them in one place.
			OnDragDrop( e );
		}

		private void aContainedControl_DragEnter(object sender, DragEventArgs e)
	    {
			OnDragEnter( e );
		}

		private void aContainedControl_MouseDown(object sender, MouseEventArgs e)
		{
			drag_MouseDown(e);
		}

		#endregion
		#endregion

		#region ISuspendable Members

		int _Loading = 0;

		public void BeginUpdate()
		{
			// Only the 0 to 1 step raises BeginLoading. For example, Begin, Begin, End, End raises
			// one BeginLoading and one EndLoading.
			if (_Loading++ == 0)
			{
				DoBeginLoading();
			}
		}

		public void EndUpdate()
		{
			// Calls must pair with BeginUpdate. An extra EndUpdate leaves the count below zero,
			// and the next BeginUpdate then raises nothing.
			if (--_Loading == 0)
			{
				DoEndLoading();
			}
		}

		[System.ComponentModel.Browsable( false )]
		public bool Loading
		{
			get
			{
				return _Loading > 0;
			}
		}

		public event EventHandler BeginLoading;
		protected void DoBeginLoading()
		{
			OnBeginLoading( EventArgs.Empty );
		}
		protected virtual void OnBeginLoading(EventArgs e)
		{
			// The main form is updated before subscribers are notified.
			OnThisBeginLoading( e );
			
			if (this.BeginLoading != null)
			{
				this.BeginLoading(this, e);
			}
		}

		public event EventHandler EndLoading;
		protected void DoEndLoading()
		{
			OnEndLoading( EventArgs.Empty );
		}
		protected virtual void OnEndLoading(EventArgs e)
		{
			OnThisEndLoading( e );
			
			if (this.EndLoading != null)
			{
				this.EndLoading(this, e);
			}
		}

		#endregion
		
		#region Designer generated code
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
	}
}
