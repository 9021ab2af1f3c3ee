using System;

namespace Bradeto.Gui
{
	/// <summary>
	/// Thrown when a window has no system menu.
	/// </summary>
	public class NoSystemMenuException : Exception
	{
		public NoSystemMenuException() : base("ERR-GUI-xxxxx The window has no system menu")
		{
		}
	}
}
