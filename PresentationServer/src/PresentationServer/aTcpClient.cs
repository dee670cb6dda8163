/*
 * Wraps TcpClient and exposes its underlying Socket internally: Connected reads that socket's
 * state, and ClientSocket gets or replaces it.
 */
using System.Net.Sockets;

namespace PresentationServer
{
    //limited access to the TcpClient class.
    class aTcpClient : TcpClient
    {
        internal aTcpClient() : base() { }
        internal bool Connected { get { return base.Client.Connected; } }
        internal Socket ClientSocket
        { get { return base.Client; } set { base.Client = value; } }

    }
}
