/*
 * Signs the chat client in at the chat server's SOAP sign-in service and keeps the session that
 * the chat windows use. The connection settings name the server; SetRedirector sends the next
 * logins elsewhere. AsyncLogin returns at once and reports on a pool thread.
 */
using System;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.Metadata.Service.LoginContract;

namespace QUAREVIA.IM.Service.Login {
    public class SoapLoginEventArgs : EventArgs {
        public SoapLoginEventArgs(Exception exception) {
            Exception = exception;
        }

        /// <summary>
        /// Null when the login succeeded.
        /// </summary>
        public Exception Exception { get; private set; }
    }

    public class SoapLoginModule {
        private static readonly SoapLoginModule _instance = new SoapLoginModule();
        private readonly object _sync = new object();
        private ConnectionSettings _settings;
        private string _redirectHost;
        private ushort _redirectPort;
        private volatile bool _tryingToRelogin;
        private string _session;

        public static SoapLoginModule GetInstance() {
            return _instance;
        }

        public void SetConnectionSettings(ConnectionSettings settings) {
            _settings = settings;
        }

        public void SetRedirector(string hostname, ushort port) {
            _redirectHost = hostname;
            _redirectPort = port;
        }

        public bool LoggedIn {
            get { return _session != null; }
        }

        /// <summary>
        /// True while a login that AsyncLogin started has not reported yet.
        /// </summary>
        public bool TryingToRelogin {
            get { return _tryingToRelogin; }
        }

        public string UserName { get; private set; }

        public string[] Buddies { get; private set; }

        public void AsyncLogin(ILoginInformation loginInformation, EventHandler<SoapLoginEventArgs> onLogin) {
            _tryingToRelogin = true;
            ThreadPool.QueueUserWorkItem(delegate {
                Exception error = null;
                try {
                    login(loginInformation);
                }
                catch (Exception ex) {
                    error = ex;
                }
                _tryingToRelogin = false;
                onLogin(this, new SoapLoginEventArgs(error));
            });
        }

        private void login(ILoginInformation loginInformation) {
            IUserSession userSession = DependencyInjector.GetComponent<IUserSession>();
            XElement answer = Call("Login", "UserName", loginInformation.UserName, "Password", loginInformation.Password,
                "Resource", userSession == null ? string.Empty : userSession.Resource);
            string session = (string)answer.Element(SoapClient.Service + "Session");
            XElement buddies = Call("GetBuddies", "Session", session);
            lock (_sync) {
                UserName = loginInformation.UserName;
                Buddies = buddies.Elements(SoapClient.Service + "Buddy").Select(b => b.Value).ToArray();
                _session = session;
            }
            Log.Info("Logged in as {0}", UserName);
        }

        public void Logout() {
            string session;
            lock (_sync) {
                session = _session;
                _session = null;
            }
            if (session != null) {
                Call("Logout", "Session", session);
                Log.Info("Logged out");
            }
        }

        /// <summary>
        /// Calls an operation at the server that the redirector, or else the connection settings,
        /// name. Chat operations pass the session of the current login.
        /// </summary>
        public XElement Call(string operation, params object[] parameters) {
            if (_redirectHost != null)
                return SoapClient.Call(_redirectHost, _redirectPort, operation, parameters);
            QUAREVIAUtils.Verify(_settings != null, "No connection settings were given.");
            return SoapClient.Call(_settings.Host, _settings.Port, operation, parameters);
        }

        public string Session {
            get { return _session; }
        }
    }
}
