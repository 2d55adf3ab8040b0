// Part of the stand-in of the game's server (a plain stand-in, not a rebuild of a game's server):
// the operations the game calls over HTTP, `crud.php` and `controller.php` with `?operation=<name>`
// under the paths that URLHelper builds. Posts come packed (see Packing); each operation keeps what
// it is sent in the store and answers from it, in the form the game's reader of that answer expects.
// What the game only reads is data under the data folder: GameSettings.json (the settings served to
// the game, with their Version), SpecialOffers/<yyyy-MM-dd>.json (the offers of that day) and
// Roles.json (rows of UserId and IsAdmin).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    internal sealed class HttpOperations
    {
        /// <summary>An answer the server refuses with a status code.</summary>
        internal sealed class Refusal : Exception
        {
            public readonly HttpStatusCode Status;

            public Refusal(HttpStatusCode status, string message) : base(message)
            {
                Status = status;
            }
        }

        delegate string Operation(NameValueCollection query, byte[] body);

        readonly ServerStore store;
        readonly string dataFolder;
        readonly Dictionary<string, Operation> operations;

        public HttpOperations(ServerStore store, string dataFolder)
        {
            this.store = store;
            this.dataFolder = dataFolder;
            operations = new Dictionary<string, Operation>
            {
                { "Session", (q, b) => AddRow("Session", b) },
                { "SessionInfo", (q, b) => AddRow("SessionInfo", b) },
                { "SessionUserInfo", (q, b) => PutRow("SessionUserInfo", "UUID", b) },
                { "SessionUpdateCyritiaId", SessionUpdateCyritiaId },
                { "UserInfo", (q, b) => PutRow("UserInfo", "UUID", b) },
                { "Authenticate", Authenticate },
                { "UpdateFacebookInfo", UpdateFacebookInfo },
                { "GetGameSettingsVersion", GetGameSettingsVersion },
                { "DownloadGameSettings", DownloadGameSettings },
                { "InsertLeaderBoardEntry", InsertLeaderBoardEntry },
                { "AddToLeaderBoardEntry", AddToLeaderBoardEntry },
                { "MergeLeaderBoardEntries", MergeLeaderBoardEntries },
                { "GetBestScore", GetBestScore },
                { "GetLeaderBoard", GetLeaderBoard },
                { "GetTodaySpecialOffers", GetTodaySpecialOffers },
                { "SendLog", SendLog },
                { "CheckRole", CheckRole },
                { "PostNotification", PostNotification },
                { "DeleteNotificationsForUser", DeleteNotificationsForUser },
                { "ClassBackup", ClassBackup },
                { "ClassRestore", ClassRestore },
                { "ClassMerge", ClassMerge },
            };
        }

        /// <summary>Answers one request; the reply body is UTF-8 text.</summary>
        public void Handle(HttpListenerContext context)
        {
            HttpStatusCode status = HttpStatusCode.OK;
            string reply;
            try
            {
                string file = context.Request.Url.Segments.LastOrDefault();
                if (file != "crud.php" && file != "controller.php") throw new Refusal(HttpStatusCode.NotFound, "No such page");
                string name = context.Request.QueryString["operation"];
                Operation operation;
                if (name == null || !operations.TryGetValue(name, out operation))
                    throw new Refusal(HttpStatusCode.NotFound, "Unknown operation: " + name);
                byte[] body;
                using (var buffer = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(buffer);
                    body = buffer.ToArray();
                }
                reply = operation(context.Request.QueryString, body) ?? string.Empty;
            }
            catch (Refusal e)
            {
                status = e.Status;
                reply = e.Message;
            }
            catch (Exception e) when (e is JsonException || e is InvalidDataException || e is FormatException)
            {
                status = HttpStatusCode.BadRequest;
                reply = e.Message;
            }
            catch (Exception e)
            {
                status = HttpStatusCode.InternalServerError;
                reply = e.Message;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static JsonObject Row(byte[] body)
        {
            return Json.Parse(Packing.Unpack(body));
        }

        static string Required(NameValueCollection query, string name)
        {
            string value = query[name];
            if (string.IsNullOrEmpty(value)) throw new Refusal(HttpStatusCode.BadRequest, "Missing " + name);
            return value;
        }

        string DataFile(string relativePath)
        {
            if (dataFolder == null) return null;
            string path = Path.Combine(dataFolder, relativePath);
            return File.Exists(path) ? path : null;
        }

        #region Sessions and devices

        string AddRow(string table, byte[] body)
        {
            store.Add(table, Row(body));
            return null;
        }

        string PutRow(string table, string keyField, byte[] body)
        {
            store.Put(table, keyField, Row(body));
            return null;
        }

        /// <summary>The device info row, posted again with the user's new server ID.</summary>
        string SessionUpdateCyritiaId(NameValueCollection query, byte[] body)
        {
            JsonObject row = Row(body);
            lock (store.Gate)
            {
                JsonObject known = store.Find("SessionUserInfo", "UUID", Json.String(row, "UUID"));
                if (known != null) known["CyritiaID"] = Json.Int(row, "CyritiaID");
                else store.Table("SessionUserInfo").Add(row);
            }
            return null;
        }

        #endregion

        #region Users

        /// <summary>
        /// The user is found by its server ID or its own id (UserId), or added under a new server ID;
        /// the answer is the user as the server holds it.
        /// </summary>
        string Authenticate(NameValueCollection query, byte[] body)
        {
            JsonObject posted = Row(body);
            lock (store.Gate)
            {
                JsonObject user = KnownUser(posted) ?? store.AddUser(posted);
                return Packing.Encrypt(user.ToJsonString());
            }
        }

        JsonObject KnownUser(JsonObject posted)
        {
            int id = Json.Int(posted, "ID");
            JsonObject user = id > 0 ? store.FindUser(id) : null;
            return user ?? store.FindUserByField("UserId", Json.String(posted, "UserId"));
        }

        /// <summary>
        /// Binds the Facebook account to the user (Code 1, the user's ID); when another user holds that
        /// Facebook account already, that user's ID is the answer (Code 2) and the posted one is the
        /// local ID.
        /// </summary>
        string UpdateFacebookInfo(NameValueCollection query, byte[] body)
        {
            JsonObject posted = Row(body);
            lock (store.Gate)
            {
                JsonObject user = KnownUser(posted) ?? store.AddUser(posted.DeepClone().AsObject());
                int id = Json.Int(user, "ID");
                string facebookId = Json.String(posted, "FBID");
                JsonObject holder = store.FindUserByField("FBID", facebookId);
                var info = new JsonObject();
                if (holder != null && Json.Int(holder, "ID") != id)
                {
                    info["ServerID"] = Json.Int(holder, "ID");
                    info["LocalID"] = id;
                    info["Code"] = 2;
                }
                else
                {
                    foreach (string field in new[] { "FBID", "FBName", "Name", "Email" })
                        if (posted[field] != null) user[field] = posted[field].DeepClone();
                    info["ServerID"] = id;
                    info["LocalID"] = Json.Int(posted, "ID");
                    info["Code"] = 1;
                }
                return Packing.Encrypt(info.ToJsonString());
            }
        }

        #endregion

        #region Game settings

        string SettingsFile()
        {
            string path = DataFile("GameSettings.json");
            if (path == null) throw new Refusal(HttpStatusCode.NotFound, "No game settings");
            return path;
        }

        string GetGameSettingsVersion(NameValueCollection query, byte[] body)
        {
            return Json.String(Json.Parse(File.ReadAllText(SettingsFile())), "Version");
        }

        string DownloadGameSettings(NameValueCollection query, byte[] body)
        {
            return Packing.Encrypt(File.ReadAllText(SettingsFile()));
        }

        #endregion

        #region Leaderboard

        static JsonObject Entry(int id, int score)
        {
            return new JsonObject { { "ID", id }, { "Score", score } };
        }

        /// <summary>The entry keeps the best score posted for the ID.</summary>
        string InsertLeaderBoardEntry(NameValueCollection query, byte[] body)
        {
            JsonObject entry = Row(body);
            int id = Json.Int(entry, "ID"), score = Json.Int(entry, "Score");
            lock (store.Gate)
            {
                int best;
                if (!store.LeaderBoard.TryGetValue(id, out best) || score > best) store.LeaderBoard[id] = score;
            }
            return null;
        }

        /// <summary>The score is added to the entry's.</summary>
        string AddToLeaderBoardEntry(NameValueCollection query, byte[] body)
        {
            JsonObject entry = Row(body);
            int id = Json.Int(entry, "ID"), score = Json.Int(entry, "Score");
            lock (store.Gate)
            {
                int current;
                store.LeaderBoard.TryGetValue(id, out current);
                store.LeaderBoard[id] = current + score;
            }
            return null;
        }

        /// <summary>
        /// The local ID's entry goes into the server ID's (the better score stays); the answer is the
        /// merged entry, empty when neither had one.
        /// </summary>
        string MergeLeaderBoardEntries(NameValueCollection query, byte[] body)
        {
            JsonObject info = Row(body);
            int serverId = Json.Int(info, "ServerID"), localId = Json.Int(info, "LocalID");
            lock (store.Gate)
            {
                int local;
                if (serverId != localId && store.LeaderBoard.TryGetValue(localId, out local))
                {
                    store.LeaderBoard.Remove(localId);
                    int server;
                    if (!store.LeaderBoard.TryGetValue(serverId, out server) || local > server) store.LeaderBoard[serverId] = local;
                }
                return BestScoreOf(serverId);
            }
        }

        string GetBestScore(NameValueCollection query, byte[] body)
        {
            JsonObject user = Row(body);
            lock (store.Gate) return BestScoreOf(Json.Int(user, "ID"));
        }

        string BestScoreOf(int id)
        {
            int score;
            if (!store.LeaderBoard.TryGetValue(id, out score)) return string.Empty;
            return Packing.Encrypt(Entry(id, score).ToJsonString());
        }

        /// <summary>
        /// The best ResultCount entries (all when it is not positive), best first, each with its user's
        /// name; the rank and name of the user whose ID is the filter; the number of entries.
        /// </summary>
        string GetLeaderBoard(NameValueCollection query, byte[] body)
        {
            JsonObject criteria = Row(body);
            int count = Json.Int(criteria, "ResultCount");
            int myId;
            bool mine = int.TryParse(Json.String(criteria, "FilterString"), out myId);
            lock (store.Gate)
            {
                List<KeyValuePair<int, int>> ranked = store.LeaderBoard.OrderByDescending(e => e.Value).ThenBy(e => e.Key).ToList();
                var table = new JsonArray();
                foreach (KeyValuePair<int, int> entry in count > 0 ? ranked.Take(count) : ranked)
                    table.Add(new JsonObject { { "Name", NameOf(entry.Key) }, { "Score", entry.Value } });
                int rank = mine ? ranked.FindIndex(e => e.Key == myId) + 1 : 0;
                var board = new JsonObject
                {
                    { "Table", table },
                    { "MyName", mine ? NameOf(myId) : null },
                    { "MyRank", rank > 0 ? rank.ToString() : null },
                    { "TotalCount", ranked.Count },
                };
                return Packing.Encrypt(board.ToJsonString());
            }
        }

        string NameOf(int id)
        {
            JsonObject user = store.FindUser(id);
            if (user == null) return null;
            return Json.String(user, "Name") ?? Json.String(user, "FBName");
        }

        #endregion

        #region Special offers, logs, roles, notifications

        /// <summary>The offers of the server's day, as the data file holds them; none without a file.</summary>
        string GetTodaySpecialOffers(NameValueCollection query, byte[] body)
        {
            string path = DataFile(Path.Combine("SpecialOffers", DateTime.Now.ToString("yyyy-MM-dd") + ".json"));
            return path == null ? "[]" : File.ReadAllText(path);
        }

        string SendLog(NameValueCollection query, byte[] body)
        {
            store.AppendLog(Required(query, "id"), Packing.Unpack(body));
            return null;
        }

        /// <summary>The user's row of Roles.json, or a row that is not an admin.</summary>
        string CheckRole(NameValueCollection query, byte[] body)
        {
            string userId = query["userid"] ?? string.Empty;
            JsonObject role = null;
            string path = DataFile("Roles.json");
            if (path != null)
            {
                JsonArray roles = JsonNode.Parse(File.ReadAllText(path)) as JsonArray;
                if (roles != null)
                    role = roles.OfType<JsonObject>().FirstOrDefault(r => Json.String(r, "UserId") == userId);
            }
            if (role == null) role = new JsonObject { { "UserId", userId }, { "IsAdmin", false } };
            return Packing.PackPlain(role.ToJsonString());
        }

        string PostNotification(NameValueCollection query, byte[] body)
        {
            JsonObject notification = Row(body);
            notification["EntryID"] = store.NextNotificationId();
            store.Add("Notifications", notification);
            return null;
        }

        string DeleteNotificationsForUser(NameValueCollection query, byte[] body)
        {
            string id = query["id"] ?? string.Empty;
            lock (store.Gate) store.Table("Notifications").RemoveAll(n => Json.String(n, "ID") == id);
            return null;
        }

        #endregion

        #region Cloud save over HTTP (the WebSocket calls' counterparts)

        static readonly string[] ProviderFields = { "FacebookId", "iOSGCId", "GoogleGCId", "AmazonGCId" };

        /// <summary>The account of the row's UserId, else of one of its providers.</summary>
        ServerStore.Account AccountOf(JsonObject row)
        {
            ServerStore.Account account = store.FindAccount(Json.String(row, "UserId"));
            foreach (string provider in ProviderFields)
            {
                if (account != null) break;
                string id = Json.String(row, provider);
                if (!string.IsNullOrEmpty(id)) account = store.FindAccountByProvider(provider, id);
            }
            return account;
        }

        /// <summary>Keeps the class's serialized text for the account of the row, bound to its providers.</summary>
        string ClassBackup(NameValueCollection query, byte[] body)
        {
            JsonObject row = Row(body);
            lock (store.Gate)
            {
                ServerStore.Account account = AccountOf(row) ?? store.NewAccount();
                foreach (string provider in ProviderFields)
                {
                    string id = Json.String(row, provider);
                    if (!string.IsNullOrEmpty(id)) account.Providers[provider] = id;
                }
                if (!string.IsNullOrEmpty(Json.String(row, "UserName"))) account.UserName = Json.String(row, "UserName");
                account.Classes[Json.String(row, "ClassName") ?? string.Empty] = new ServerStore.SavedClass
                {
                    SerializationType = 1,
                    Data = Encoding.UTF8.GetBytes(Json.String(row, "SerializedClass") ?? string.Empty),
                    Time = Json.String(row, "TimeStamp"),
                };
            }
            return null;
        }

        /// <summary>The row with the class's serialized text filled in, empty when nothing is kept.</summary>
        string ClassRestore(NameValueCollection query, byte[] body)
        {
            JsonObject row = Row(body);
            lock (store.Gate)
            {
                ServerStore.Account account = AccountOf(row);
                ServerStore.SavedClass saved;
                if (account == null || !account.Classes.TryGetValue(Json.String(row, "ClassName") ?? string.Empty, out saved))
                    return string.Empty;
                row["UserId"] = account.UserId;
                row["SerializedClass"] = Encoding.UTF8.GetString(saved.Data);
                return Packing.Encrypt(row.ToJsonString());
            }
        }

        /// <summary>The account of the deleted provider joins the account of the updated one.</summary>
        string ClassMerge(NameValueCollection query, byte[] body)
        {
            lock (store.Gate)
            {
                ServerStore.Account keep = store.FindAccountByProvider(Required(query, "update"), Required(query, "updateid"));
                ServerStore.Account delete = store.FindAccountByProvider(Required(query, "delete"), Required(query, "deleteid"));
                if (keep == null || delete == null) throw new Refusal(HttpStatusCode.NotFound, "No such account");
                if (keep != delete) store.Merge(keep, delete);
            }
            return null;
        }

        #endregion
    }
}
