/*
 * Carries state for a socket operation: the socket, its endpoints, a fixed 4096-byte receive
 * buffer and a string field named rest.
 */
using System.Net;
using System.Net.Sockets;

namespace BrareMex.Syslog.SyslogWin
{
    public class StateObject
    {
        public Socket socket = null;
        public IPEndPoint ipEndPoint = null;
        public EndPoint ep;

        public const int BUFFER_SIZE = 4096;
        public byte[] buffer = new byte[BUFFER_SIZE];

        public string rest = null;
    }
}
