extern alias ServerStandIn;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using RalroRo.Settings.Component;
using RalroRo.Settings.Servers;
using UnityEngine;
using Xunit;
using GameServer = ServerStandIn::ServerStandIn.GameServer;

namespace Game.Tests
{
    /// <summary>
    /// Base of the tests that talk to the game's server: the server stand-in runs in-process on free
    /// loopback ports with a data folder of its own, the settings point the game at it, and frames last
    /// their real duration so that web requests complete between them.
    /// </summary>
    public abstract class ServerTest : GameTest
    {
        protected readonly GameServer Server;
        protected readonly string ServerData;
        int devices;

        protected ServerTest()
        {
            ServerData = DataPath + "-server";
            Directory.CreateDirectory(ServerData);
            int httpPort, socketPort;
            FreePorts(out httpPort, out socketPort);
            Server = new GameServer(httpPort, socketPort, ServerData);
            Server.Start();

            URLNamespace server = ComponentSettings.Instance.URLNamespaces[ComponentSettings.Instance.URLNamespaceSelected];
            server.Port = Server.HttpPort;
            server.SocketPort = Server.SocketPort;
            PlayerLoop.RealTime = true;
            // No socket call of another test's server waits for its answer.
            typeof(WebSocketController).GetField("currentMessage", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            ((Queue<WSMessage>)typeof(WebSocketController).GetField("eventQueue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            NewRun();
        }

        public override void Dispose()
        {
            WebSocketController.Close();
            Server.Dispose();
            PlayerLoop.RealTime = false;
            base.Dispose();
            for (int i = 0; i <= devices; i++)
            {
                string path = i == 0 ? ServerData : DataPath + "-device" + i;
                try { Directory.Delete(path, true); }
                catch (IOException) { }
            }
        }

        /// <summary>
        /// What a new start of the app begins with: nothing loaded from the save yet, no one logged in
        /// to the cloud, no role or special offers known, no session history read, the main menu's sync
        /// to run.
        /// </summary>
        protected static void NewRun()
        {
            StorageManager.ClearAll();
            SpecialOfferManager.CurrentSpecialOffers = null;
            CoroutineHandler.AsyncActions.Clear();
            LoginManager.UserId = null;
            MainMenuGUI.NeedSync = true;
            typeof(RoleManager).GetField("CurrentRole", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            foreach (string field in new[] { "sessionHistory", "sessionEnd" })
                typeof(SessionManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>Moves the game to another device: a fresh data folder, then a new run.</summary>
        protected void NewDevice()
        {
            devices++;
            string path = DataPath + "-device" + devices;
            Directory.CreateDirectory(path);
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, path);
            NewRun();
        }

        /// <summary>Runs frames until the condition holds, for at most ten seconds.</summary>
        protected static void RunUntil(Func<bool> condition)
        {
            Assert.True(PlayerLoop.RunUntil(condition, 600), "timed out");
        }

        static void FreePorts(out int first, out int second)
        {
            var a = new TcpListener(IPAddress.Loopback, 0);
            var b = new TcpListener(IPAddress.Loopback, 0);
            a.Start();
            b.Start();
            first = ((IPEndPoint)a.LocalEndpoint).Port;
            second = ((IPEndPoint)b.LocalEndpoint).Port;
            a.Stop();
            b.Stop();
        }
    }
}
