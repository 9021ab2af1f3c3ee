/*
 * Holds the mouse-down that started a drag, plus values a handler fills in: the object to drag,
 * the cursors to show and the drag-drop effects to allow.
 */
using System;
using System.Windows.Forms;

namespace Bradeto.Gui
{
	public class DragStartEventArgs : EventArgs
	{
		public DragStartEventArgs(MouseEventArgs aMouseDownEvent)
		{
			this.MouseDownEvent = aMouseDownEvent;
			// Copy, Move and Link are all allowed until a handler narrows Effects.
			this.Effects = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link;
		}

		private MouseEventArgs _MouseDownEvent;
		public MouseEventArgs MouseDownEvent { get { return _MouseDownEvent; } private set { _MouseDownEvent = value; } }

		private Object _DragObject;
		public Object DragObject { get { return _DragObject; } set { _DragObject = value; } }

		private Cursor _DragCursor;
		public Cursor DragCursor { get { return _DragCursor; } set { _DragCursor = value; } }

		private Cursor _TransparentCursor;
		public Cursor TransparentCursor { get { return _TransparentCursor; } set { _TransparentCursor = value; } }

		private DragDropEffects _Effects;
		public DragDropEffects Effects { get { return _Effects; } set { _Effects = value; } }
	}
}
