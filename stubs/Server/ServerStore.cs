// Part of the stand-in of the game's server (a plain stand-in, not a rebuild of a game's server):
// what the server keeps, in memory, from what the game sends it: the rows it posts (sessions,
// session infos, device infos, notifications), its users, the leaderboard, the uploaded logs, and the
// cloud save accounts (the sign-in providers bound to each account and the classes backed up for it).
// Every access goes through one lock: the HTTP and WebSocket sides run on their own threads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public sealed class ServerStore
    {
        /// <summary>One cloud save account: its sign-in providers and its backed-up classes.</summary>
        internal sealed class Account
        {
            public string UserId;
            public string UserName;
            public readonly Dictionary<string, string> Providers = new Dictionary<string, string>();
            public readonly Dictionary<string, SavedClass> Classes = new Dictionary<string, SavedClass>();
        }

        internal sealed class SavedClass
        {
            public byte SerializationType;
            public byte[] Data;
            public string Time;
        }

        internal readonly object Gate = new object();
        readonly Dictionary<string, List<JsonObject>> tables = new Dictionary<string, List<JsonObject>>();
        internal readonly List<JsonObject> Users = new List<JsonObject>();
        internal readonly Dictionary<int, int> LeaderBoard = new Dictionary<int, int>();
        readonly Dictionary<string, StringBuilder> logs = new Dictionary<string, StringBuilder>();
        internal readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        int nextUserId = 1;
        int nextNotificationId = 1;

        #region Rows

        /// <summary>The rows posted to a table, as JSON, in the order they came.</summary>
        public IList<string> Rows(string table)
        {
            lock (Gate)
            {
                List<JsonObject> rows;
                if (!tables.TryGetValue(table, out rows)) return new List<string>();
                return rows.Select(r => r.ToJsonString()).ToList();
            }
        }

        internal List<JsonObject> Table(string table)
        {
            List<JsonObject> rows;
            if (!tables.TryGetValue(table, out rows))
            {
                rows = new List<JsonObject>();
                tables.Add(table, rows);
            }
            return rows;
        }

        internal void Add(string table, JsonObject row)
        {
            lock (Gate) Table(table).Add(row);
        }

        /// <summary>Replaces the row whose key field holds the same value, else adds the row.</summary>
        internal void Put(string table, string keyField, JsonObject row)
        {
            lock (Gate)
            {
                List<JsonObject> rows = Table(table);
                string key = Json.String(row, keyField);
                int index = rows.FindIndex(r => Json.String(r, keyField) == key);
                if (index >= 0) rows[index] = row;
                else rows.Add(row);
            }
        }

        internal JsonObject Find(string table, string keyField, string key)
        {
            lock (Gate) return Table(table).FirstOrDefault(r => Json.String(r, keyField) == key);
        }

        internal int NextNotificationId()
        {
            lock (Gate) return nextNotificationId++;
        }

        #endregion

        #region Users

        internal JsonObject FindUser(int id)
        {
            return Users.FirstOrDefault(u => Json.Int(u, "ID") == id);
        }

        internal JsonObject FindUserByField(string field, string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            return Users.FirstOrDefault(u => Json.String(u, field) == value);
        }

        /// <summary>Adds the user under the next free ID.</summary>
        internal JsonObject AddUser(JsonObject user)
        {
            user["ID"] = nextUserId++;
            Users.Add(user);
            return user;
        }

        #endregion

        #region Reads for tests

        /// <summary>The best score of each ID.</summary>
        public IDictionary<int, int> Scores()
        {
            lock (Gate) return new Dictionary<int, int>(LeaderBoard);
        }

        /// <summary>The time of the class's backup for the user, null when there is none.</summary>
        public string BackupTime(string userId, string className)
        {
            lock (Gate)
            {
                Account account = FindAccount(userId);
                SavedClass saved;
                return account != null && account.Classes.TryGetValue(className, out saved) ? saved.Time : null;
            }
        }

        #endregion

        #region Logs

        public string Log(string id)
        {
            lock (Gate)
            {
                StringBuilder log;
                return logs.TryGetValue(id, out log) ? log.ToString() : null;
            }
        }

        public IList<string> LogIds()
        {
            lock (Gate) return logs.Keys.ToList();
        }

        internal void AppendLog(string id, string text)
        {
            lock (Gate)
            {
                StringBuilder log;
                if (!logs.TryGetValue(id, out log))
                {
                    log = new StringBuilder();
                    logs.Add(id, log);
                }
                log.Append(text);
            }
        }

        #endregion

        #region Accounts

        internal Account FindAccountByProvider(string provider, string providerId)
        {
            return Accounts.Values.FirstOrDefault(a =>
            {
                string id;
                return a.Providers.TryGetValue(provider, out id) && id == providerId;
            });
        }

        internal Account NewAccount()
        {
            var account = new Account { UserId = Guid.NewGuid().ToString() };
            Accounts.Add(account.UserId, account);
            return account;
        }

        internal Account FindAccount(string userId)
        {
            Account account;
            return userId != null && Accounts.TryGetValue(userId, out account) ? account : null;
        }

        /// <summary>
        /// Moves the providers of the deleted account to the kept one and drops the deleted account
        /// with its backups: the player chose the kept one's save.
        /// </summary>
        internal void Merge(Account keep, Account delete)
        {
            foreach (KeyValuePair<string, string> provider in delete.Providers) keep.Providers[provider.Key] = provider.Value;
            if (keep.UserName == null) keep.UserName = delete.UserName;
            Accounts.Remove(delete.UserId);
        }

        #endregion
    }
}
