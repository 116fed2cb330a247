/*
 * What the chat helper tests share: a UI thread running a message loop on which the window
 * manager is created, as Main does, a chat server stand-in on a free port of this machine, and a
 * host callback that records what it is told.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using ChatServerStandIn;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.IM.Service.ControllerContract;
using QUAREVIA.IM.UI.Widgets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LANRIREN.Tests {
    internal class HostCallback : MarshalByRefObject, IIMControllerCallback {
        public readonly List<string> Calls = new List<string>();
        public readonly AutoResetEvent LoginReported = new AutoResetEvent(false);

        public void OnLogin(bool success) {
            lock (Calls)
                Calls.Add("OnLogin(" + success + ")");
            LoginReported.Set();
        }

        public void OnExit() {
            lock (Calls)
                Calls.Add("OnExit");
        }
    }

    internal sealed class UiThread : IDisposable {
        private readonly Thread _thread;
        private readonly ManualResetEvent _ready = new ManualResetEvent(false);

        public UiThread(Func<ApplicationContext> context) {
            _thread = new Thread(() => {
                IMWindowManager.CreateSyncInvoke();
                ApplicationContext applicationContext = context();
                _ready.Set();
                System.Windows.Forms.Application.Run(applicationContext);
            });
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.IsBackground = true;
            _thread.Start();
            _ready.WaitOne();
        }

        public bool Join(int milliseconds) {
            return _thread.Join(milliseconds);
        }

        /// <summary>
        /// Exit closes the thread's windows, the context's main form among them, which ends its
        /// loop; the next test's UI thread starts
        /// only after this one has ended, since Mono's Windows Forms shares one X connection.
        /// </summary>
        public void Dispose() {
            if (_thread.IsAlive)
                IMWindowManager.SyncInvoke.Invoke(new MethodInvoker(() => System.Windows.Forms.Application.Exit()), null);
            Assert.True(_thread.Join(10000));
        }
    }

    internal static class ChatServers {
        public static int FreePort() {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static ChatServer Start(out ConnectionSettings settings) {
            int port = FreePort();
            ChatServer server = new ChatServer(port, new[] { "42 trader,secret,s1 alice,bob" });
            server.Start();
            settings = new ConnectionSettings { Host = "localhost", Port = (ushort)port };
            return server;
        }

        public static LoginInfo Trader(string password) {
            return new LoginInfo { Login = "trader", Password = password, Rom = "42", SessionId = "s1" };
        }
    }
}
