using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Bradeto.Gui
{
	/// <summary>
	/// Builds drag cursors from the image of a control.
	/// </summary>
	public static class DragAdapter
	{
		private const int CursorSize = 32;

		/// <summary>
		/// A cursor showing the part of the control around the press, with its hot spot at the
		/// press point; a disabled cursor shows it faded.
		/// </summary>
		public static Cursor BuildCursor(Control aControl, MouseEventArgs e, bool aDisabled)
		{
			using (Bitmap lImage = new Bitmap(Math.Max(aControl.Width, 1), Math.Max(aControl.Height, 1)))
			using (Bitmap lCursor = new Bitmap(CursorSize, CursorSize))
			{
				aControl.DrawToBitmap(lImage, new Rectangle(Point.Empty, lImage.Size));
				using (Graphics g = Graphics.FromImage(lCursor))
				using (ImageAttributes lAttributes = new ImageAttributes())
				{
					ColorMatrix lFade = new ColorMatrix();
					lFade.Matrix33 = aDisabled ? 0.3f : 0.7f;
					lAttributes.SetColorMatrix(lFade);
					g.DrawImage(lImage, new Rectangle(0, 0, CursorSize, CursorSize),
						e.X - CursorSize / 2, e.Y - CursorSize / 2, CursorSize, CursorSize, GraphicsUnit.Pixel, lAttributes);
				}
				return new Cursor(lCursor.GetHicon());
			}
		}
	}
}
