/*
 * Login, logout and redirect through the controller and the SOAP login module, against chat
 * server stand-ins on this machine.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ChatServerStandIn;
using QUAREVIA.Application.LANRIREN;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.IM.Service.Login;
using QUAREVIA.IM.UI.Widgets;
using Xunit;
using IMConstants = QUAREVIA.IM.Service.ControllerContract.Constants;

namespace LANRIREN.Tests {
    public class LoginTests : IDisposable {
        /// <summary>
        /// Field initializers run before the constructor body, so the UI thread and the window
        /// manager's sync invoker it creates already exist when Start is called.
        /// </summary>
        private readonly UiThread _ui = new UiThread(() => new ApplicationContext(new Form()));
        private readonly HostCallback _host = new HostCallback();
        private readonly IExtAppController _controller = new IMControllerImpl();
        private readonly ConnectionSettings _settings;
        private readonly ChatServer _server;

        public LoginTests() {
            _server = ChatServers.Start(out _settings);
            _controller.Start(_host);
        }

        public void Dispose() {
            // Logout also runs after tests that have already logged out or failed to log in, so a
            // logout with no session must be tolerated.
            _controller.Logout();
            _server.Stop();
            _ui.Dispose();
        }

        private void login(LoginInfo info) {
            _controller.Login(_settings, info);
            // LoginReported is an AutoResetEvent, so each successful wait uses up one report and a
            // later wait needs a new OnLogin.
            Assert.True(_host.LoginReported.WaitOne(10000));
        }

        private static bool loginEventSet() {
            // WaitOne(0) only polls: it is true when the named event is signalled and returns at
            // once otherwise.
            return EventWaitHandle.OpenExisting(IMConstants.LoginCompletedName).WaitOne(0);
        }

        [Fact]
        public void LoginSignsInFillsTheUserAndSetsTheLoginEvent() {
            login(ChatServers.Trader("secret"));

            Assert.Equal(new[] { "OnLogin(True)" }, _host.Calls);
            Assert.True(SoapLoginModule.GetInstance().LoggedIn);
            Assert.True(loginEventSet());
            // The SystemId 42 comes from the ROM "42" in the login info.
            Assert.Equal(42u, IMWindowManager.Instance.CurrentUser.SystemId);
            Assert.Equal("trader", IMWindowManager.Instance.CurrentUser.CustomerName);
        }

        [Fact]
        public void AWrongPasswordFailsTheLogin() {
            login(ChatServers.Trader("wrong"));

            Assert.Equal(new[] { "OnLogin(False)" }, _host.Calls);
            Assert.False(SoapLoginModule.GetInstance().LoggedIn);
            Assert.False(loginEventSet());
        }

        [Fact]
        public void LogoutSignsOutAndResetsTheLoginEvent() {
            login(ChatServers.Trader("secret"));

            _controller.Logout();

            Assert.False(SoapLoginModule.GetInstance().LoggedIn);
            Assert.False(loginEventSet());
            Assert.Null(IMWindowManager.Instance.CurrentUser);
        }

        [Fact]
        public void ALoginWhileLoggedInIsIgnored() {
            login(ChatServers.Trader("secret"));

            _controller.Login(_settings, ChatServers.Trader("wrong"));

            // The earlier report was used up by login, so a signal within one second here could
            // only come from the ignored second Login.
            Assert.False(_host.LoginReported.WaitOne(1000));
            Assert.True(SoapLoginModule.GetInstance().LoggedIn);
        }

        [Fact]
        public void RedirectLogsInAgainAtTheNewAddress() {
            ConnectionSettings other;
            ChatServer second = ChatServers.Start(out other);
            try {
                login(ChatServers.Trader("secret"));
                // Redirect logs in again at the second server, so a second OnLogin(True) has to
                // arrive.
                _controller.Redirect(other.Host, other.Port);
                Assert.True(_host.LoginReported.WaitOne(10000));

                Assert.Equal(new[] { "OnLogin(True)", "OnLogin(True)" }, _host.Calls);
                // With the first server stopped, the GetBuddies call with the current session can
                // only succeed if the module now talks to the second server.
                _server.Stop();
                SoapLoginModule.GetInstance().Call("GetBuddies", "Session", SoapLoginModule.GetInstance().Session);
            }
            finally {
                _controller.Logout();
                // The login module is a singleton that later tests reuse, so the redirect target
                // is cleared here.
                SoapLoginModule.GetInstance().SetRedirector(null, 0);
                second.Stop();
            }
        }

        [Fact]
        public void WithoutARomTheLoginIsAGuestLogin() {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try {
                login(new LoginInfo { Login = "trader", Password = "secret", Rom = "", SessionId = "s1" });
            }
            finally {
                Console.SetOut(console);
            }

            Assert.Equal(new[] { "OnLogin(False)" }, _host.Calls);
            string refused = output.ToString().Trim().Split('\n').Last();
            Guid guest;
            // The text after "Login refused: " has to parse as a Guid, which shows that an empty
            // ROM makes the client send a guest id instead of "trader".
            Assert.True(Guid.TryParse(refused.Substring("Login refused: ".Length), out guest), refused);
        }
    }
}
