// Stand-in for the game's server (a plain stand-in, not a rebuild of a game's server): HTTP
// (HttpOperations) and the WebSocket RPC (SocketRpc) on 127.0.0.1, on the ports it is given, keeping
// what it is sent in memory (ServerStore) and serving the data files of its data folder. Start and
// Stop let a test run it in-process; Program runs it from the command line.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.WebSockets;
using System.Threading.Tasks;

namespace ServerStandIn
{
    public sealed class GameServer : IDisposable
    {
        readonly HttpListener http = new HttpListener();
        readonly HttpOperations operations;
        readonly HashSet<WebSocket> sockets = new HashSet<WebSocket>();
        Task listening;

        public readonly int HttpPort;
        public readonly int SocketPort;
        public readonly string DataFolder;
        public readonly ServerStore Store = new ServerStore();
        /// <summary>Told each request's method and address as it comes; null for none.</summary>
        public Action<string> Log;

        /// <param name="dataFolder">The folder of the data files it serves; null for none.</param>
        public GameServer(int httpPort, int socketPort, string dataFolder)
        {
            HttpPort = httpPort;
            SocketPort = socketPort;
            DataFolder = dataFolder;
            operations = new HttpOperations(Store, dataFolder);
            http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
            http.Prefixes.Add("http://127.0.0.1:" + socketPort + "/");
        }

        public void Start()
        {
            http.Start();
            listening = Task.Run(Listen);
        }

        public void Stop()
        {
            if (!http.IsListening) return;
            lock (sockets)
                foreach (WebSocket socket in sockets) socket.Abort();
            http.Stop();
            try { listening.Wait(); }
            catch (AggregateException) { }
        }

        public void Dispose()
        {
            Stop();
            http.Close();
        }

        async Task Listen()
        {
            while (http.IsListening)
            {
                HttpListenerContext context;
                try { context = await http.GetContextAsync().ConfigureAwait(false); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                catch (InvalidOperationException) { return; }
                if (Log != null) Log(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
                if (context.Request.LocalEndPoint.Port == SocketPort) _ = SocketRpc.Serve(context, Store, Track);
                else _ = Task.Run(() => operations.Handle(context));
            }
        }

        void Track(WebSocket socket, bool open)
        {
            lock (sockets)
            {
                if (open) sockets.Add(socket);
                else sockets.Remove(socket);
            }
        }
    }
}
