using System.Net.Sockets;
namespace Bradeto
{
	/*
           Static methods for socket binding extensions.
         */

	
	public static class SocketExtensions
	{
		/// <summary>
		/// This does nothing. The socket is left as it is.
		/// </summary>
		public static void BindSystemPort(this Socket s)
		{
		}
	}
}
