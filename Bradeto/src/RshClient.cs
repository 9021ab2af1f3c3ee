/*
 * Defines event arguments for input from a remote shell, and a client that creates two IPv4 stream
 * sockets on construction: one for standard output and one for standard error. The host name, user
 * name and command passed to the constructor are not stored.
 */
using System;

namespace Bradeto
{
    public class RshInputEventArgs : EventArgs
    {
        public RshInputEventArgs()
        {

        }
    }

    public class RshClient
    {
        private System.Net.Sockets.Socket _StdoutSock;
        private System.Net.Sockets.Socket _StderrSock;

        public RshClient(string aHostName, string aUserName, string aCommand)
        {
            // Stream with ProtocolType.IP lets the system choose its default stream protocol, TCP.
            // The sockets are created here but not connected.
            _StdoutSock = new System.Net.Sockets.Socket(
                System.Net.Sockets.AddressFamily.InterNetwork, 
                System.Net.Sockets.SocketType.Stream, 
                System.Net.Sockets.ProtocolType.IP);
            _StderrSock = new System.Net.Sockets.Socket(
                System.Net.Sockets.AddressFamily.InterNetwork,
                System.Net.Sockets.SocketType.Stream,
                System.Net.Sockets.ProtocolType.IP);

        }

        protected void OnCommandSent(EventArgs e)
        {


        }

        protected void OnStdinReceived(RshInputEventArgs e)
        {


        }

        protected void OnStderrReceived(RshInputEventArgs e)
        {


        }

        protected void OnStdoutClosed(EventArgs e)
        {

        }

        protected void OnStderrClosed(EventArgs e)
        {

        }

    }
}
