using System;

namespace Bradeto.Gui
{
	/// <summary>
	/// An entry appended to a SystemMenu; SystemMenu.Intercept clicks it when its command arrives.
	/// </summary>
	public class SystemMenuItem
	{
		public event EventHandler Click;

		public void DoClick()
		{
			if (Click != null)
			{
				Click(this, EventArgs.Empty);
			}
		}
	}
}
