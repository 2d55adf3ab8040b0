// Part of the stand-in of the game's server (a plain stand-in, not a rebuild of a game's server):
// the WebSocket RPC that WebSocketController and WSMessage speak. A call is a frame holding the call
// id, a frame holding the parameter count, then one frame per parameter. A reply is a frame holding
// its code, then: for an error (1) a text frame with the message; for OK (2) nothing; for multipart
// (3) a frame holding the part count, then one frame per part (names and ids as text, the game reads
// them as text; status bytes and saved classes as binary).
// Calls: 1 backup (user id, serialization type, class name, class data, time), 2 restore (user id,
// class name; or provider, provider id, class name), 3 merge (kept user id, deleted user id; or kept
// provider and id, deleted provider and id), 5 user name (name, for the account logged in on this
// connection, or for the next login on it), 6 login (pairs of provider and id), 7 providers (user id).
// A connection is .NET's own WebSocket, read in one loop: a frame is answered in the order it came,
// however early after the opening it comes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ServerStandIn
{
    internal sealed class SocketRpc
    {
        const byte CallBackup = 1;
        const byte CallRestore = 2;
        const byte CallMerge = 3;
        const byte CallUserName = 5;
        const byte CallLogin = 6;
        const byte CallProviders = 7;

        const byte ReplyError = 1;
        const byte ReplyOK = 2;
        const byte ReplyMultipart = 3;

        /// <summary>Login answers: one account, two that can be merged, two that cannot.</summary>
        const byte Merged = 0;
        const byte Mergeable = 1;
        const byte NotMergeable = 2;

        readonly ServerStore Store;
        readonly WebSocket socket;
        readonly List<KeyValuePair<byte[], WebSocketMessageType>> replies = new List<KeyValuePair<byte[], WebSocketMessageType>>();
        byte[] header;
        int expected = -1;
        readonly List<byte[]> parameters = new List<byte[]>();
        string loggedIn;
        string userName;

        SocketRpc(ServerStore store, WebSocket socket)
        {
            Store = store;
            this.socket = socket;
        }

        /// <summary>Opens the connection of the request and answers its calls until it closes.</summary>
        internal static async Task Serve(HttpListenerContext context, ServerStore store, Action<WebSocket, bool> track)
        {
            WebSocket socket;
            try { socket = (await context.AcceptWebSocketAsync(null).ConfigureAwait(false)).WebSocket; }
            catch (WebSocketException) { return; }
            track(socket, true);
            try { await new SocketRpc(store, socket).Receive().ConfigureAwait(false); }
            catch (WebSocketException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                track(socket, false);
                socket.Dispose();
            }
        }

        async Task Receive()
        {
            var buffer = new byte[8192];
            var message = new MemoryStream();
            while (socket.State == WebSocketState.Open)
            {
                WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).ConfigureAwait(false);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).ConfigureAwait(false);
                    return;
                }
                message.Write(buffer, 0, result.Count);
                if (!result.EndOfMessage) continue;
                OnMessage(message.ToArray());
                message.SetLength(0);
                foreach (KeyValuePair<byte[], WebSocketMessageType> reply in replies)
                    await socket.SendAsync(new ArraySegment<byte>(reply.Key), reply.Value, true, CancellationToken.None).ConfigureAwait(false);
                replies.Clear();
            }
        }

        void OnMessage(byte[] frame)
        {
            if (header == null)
            {
                header = frame;
                return;
            }
            if (expected < 0)
            {
                expected = frame.Length > 0 ? frame[0] : 0;
            }
            else
            {
                parameters.Add(frame);
            }
            if (parameters.Count < expected) return;

            byte call = header.Length > 0 ? header[0] : (byte)0;
            List<string> text = parameters.Select(p => Encoding.UTF8.GetString(p)).ToList();
            List<byte[]> raw = parameters.ToList();
            header = null;
            expected = -1;
            parameters.Clear();
            lock (Store.Gate) Answer(call, text, raw);
        }

        void Answer(byte call, List<string> text, List<byte[]> raw)
        {
            switch (call)
            {
                case CallBackup: Backup(text, raw); break;
                case CallRestore: Restore(text); break;
                case CallMerge: Merge(text); break;
                case CallUserName: UserName(text); break;
                case CallLogin: Login(text); break;
                case CallProviders: Providers(text); break;
                default: Error("Unknown call " + call); break;
            }
        }

        /// <summary>Queues a frame of the reply; it goes once the call is answered.</summary>
        void Send(byte[] data)
        {
            replies.Add(new KeyValuePair<byte[], WebSocketMessageType>(data, WebSocketMessageType.Binary));
        }

        void Send(string data)
        {
            replies.Add(new KeyValuePair<byte[], WebSocketMessageType>(Encoding.UTF8.GetBytes(data), WebSocketMessageType.Text));
        }

        #region Replies

        void Error(string message)
        {
            Send(new[] { ReplyError });
            Send(message);
        }

        void OK()
        {
            Send(new[] { ReplyOK });
        }

        /// <summary>
        /// A part is a string (sent as text) or a byte array (sent as binary). No parts is an OK: the
        /// game's reader waits for at least one part after the count.
        /// </summary>
        void Multipart(List<object> parts)
        {
            if (parts.Count == 0)
            {
                OK();
                return;
            }
            Send(new[] { ReplyMultipart });
            Send(new[] { (byte)parts.Count });
            foreach (object part in parts)
            {
                string s = part as string;
                if (s != null) Send(s);
                else Send((byte[])part);
            }
        }

        #endregion

        #region Calls

        void Backup(List<string> text, List<byte[]> raw)
        {
            if (text.Count != 5)
            {
                Error("Backup takes 5 parameters");
                return;
            }
            ServerStore.Account account = Store.FindAccount(text[0]);
            if (account == null)
            {
                Error("No such user: " + text[0]);
                return;
            }
            account.Classes[text[2]] = new ServerStore.SavedClass
            {
                SerializationType = raw[1].Length > 0 ? raw[1][0] : (byte)0,
                Data = raw[3],
                Time = text[4],
            };
            OK();
        }

        /// <summary>User id, class name, the class's data, its time; OK alone when nothing is kept.</summary>
        void Restore(List<string> text)
        {
            ServerStore.Account account;
            if (text.Count == 2) account = Store.FindAccount(text[0]);
            else if (text.Count == 3) account = Store.FindAccountByProvider(text[0], text[1]);
            else
            {
                Error("Restore takes 2 or 3 parameters");
                return;
            }
            string className = text[text.Count - 1];
            ServerStore.SavedClass saved;
            if (account == null || !account.Classes.TryGetValue(className, out saved))
            {
                OK();
                return;
            }
            Multipart(new List<object> { account.UserId, className, saved.Data, saved.Time ?? string.Empty });
        }

        void Merge(List<string> text)
        {
            ServerStore.Account keep, delete;
            if (text.Count == 2)
            {
                keep = Store.FindAccount(text[0]);
                delete = Store.FindAccount(text[1]);
            }
            else if (text.Count == 4)
            {
                keep = Store.FindAccountByProvider(text[0], text[1]);
                delete = Store.FindAccountByProvider(text[2], text[3]);
            }
            else
            {
                Error("Merge takes 2 or 4 parameters");
                return;
            }
            if (keep == null || delete == null)
            {
                Error("No such user");
                return;
            }
            if (keep != delete) Store.Merge(keep, delete);
            if (loggedIn == delete.UserId) loggedIn = keep.UserId;
            OK();
        }

        /// <summary>
        /// The name of the account logged in on this connection; the game sends it before it logs in,
        /// so a name that comes first is the next login's.
        /// </summary>
        void UserName(List<string> text)
        {
            if (text.Count != 1)
            {
                Error("User name takes 1 parameter");
                return;
            }
            ServerStore.Account account = Store.FindAccount(loggedIn);
            if (account != null) account.UserName = text[0];
            else userName = text[0];
            OK();
        }

        /// <summary>
        /// The accounts bound to the given providers. None: a new account bound to them all. One: the
        /// unbound providers join it. Two: they can be merged unless both hold an id of one provider.
        /// The reply is the status byte, then the user ids.
        /// </summary>
        void Login(List<string> text)
        {
            if (text.Count == 0 || text.Count % 2 != 0)
            {
                Error("Login takes pairs of provider and id");
                return;
            }
            var found = new List<ServerStore.Account>();
            for (int i = 0; i < text.Count; i += 2)
            {
                ServerStore.Account account = Store.FindAccountByProvider(text[i], text[i + 1]);
                if (account != null && !found.Contains(account)) found.Add(account);
            }

            byte status = Merged;
            if (found.Count == 0) found.Add(Store.NewAccount());
            if (found.Count == 1)
            {
                for (int i = 0; i < text.Count; i += 2)
                    if (!found[0].Providers.ContainsKey(text[i])) found[0].Providers[text[i]] = text[i + 1];
            }
            else
            {
                found = found.Take(2).ToList();
                bool shared = found[0].Providers.Keys.Intersect(found[1].Providers.Keys).Any();
                status = shared ? NotMergeable : Mergeable;
            }
            loggedIn = found[0].UserId;
            if (userName != null) found[0].UserName = userName;
            userName = null;

            var parts = new List<object> { new[] { status } };
            parts.AddRange(found.Select(a => (object)a.UserId));
            Multipart(parts);
        }

        void Providers(List<string> text)
        {
            ServerStore.Account account = text.Count == 1 ? Store.FindAccount(text[0]) : null;
            if (account == null)
            {
                Error("No such user");
                return;
            }
            Multipart(account.Providers.Keys.Select(p => (object)p).ToList());
        }

        #endregion
    }
}
