using System.Net;
using System.Net.Sockets;
namespace Bradeto
{
	/*
           Static methods for socket binding extensions.
         */

	
	public static class SocketExtensions
	{
		/// <summary>
		/// Binds the socket to the first free reserved port, counting down from 1023 to 512, as
		/// rsh clients do. Throws when none is free.
		/// </summary>
		public static void BindSystemPort(this Socket s)
		{
			for (int lPort = 1023; lPort >= 512; lPort--)
			{
				try
				{
					s.Bind(new IPEndPoint(IPAddress.Any, lPort));
					return;
				}
				catch (SocketException)
				{
				}
			}
			throw new SocketException((int)SocketError.AddressAlreadyInUse);
		}
	}
}
