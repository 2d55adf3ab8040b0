using System;

namespace RalroRo.Settings.Servers
{
    /// <summary>
    /// One server the game can talk to: the host, its HTTP and WebSocket ports, and the name of the
    /// namespace (the first part of every path) that the server serves the game under.
    /// </summary>
    [Serializable]
    public class URLNamespace
    {
        public string Name;
        public string Host;
        public int Port;
        /// <summary>
        /// 0 when the server has no WebSocket.
        /// </summary>
        public int SocketPort;
    }
}
