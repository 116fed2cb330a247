/*
 * Receives the host application's commands through .NET Remoting and carries them out in the chat
 * UI. Start stores the host callback in a shared command invoker. Login starts an asynchronous
 * login with credentials built from the host's login info. onLogin records the result, sets a
 * named event on success and reports the outcome to the invoker. Each UI-facing method re-invokes
 * itself synchronously through IMWindowManager.SyncInvoke when called off the UI thread. Login and
 * Logout lock on the same event object, and Redirect runs Logout, sets the redirector, then
 * repeats Login with the saved values.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.IM.Domain.Data;
using QUAREVIA.IM.Service.ControllerContract;
using QUAREVIA.IM.Service.Login;
using QUAREVIA.Metadata.Service.Login;
using QUAREVIA.Metadata.Service.LoginContract;
using QUAREVIA.IM.UI.Widgets;
using QUAREVIA.Application.LANRIREN.Properties;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Components;

namespace QUAREVIA.Application.LANRIREN {
    /// <summary>
    /// Deriving from MarshalByRefObject means remote callers get a proxy, and every call executes
    /// in this process.
    /// </summary>
    internal class IMControllerImpl: MarshalByRefObject, QUAREVIA.Framework.Service.ApplicationControllerContract.IExtAppController, QUAREVIA.IM.Service.ControllerContract.IIMController {
        /// <summary>
        /// Named, so another process can open it by that name. Manual reset keeps it signalled
        /// after a successful login until Logout resets it. The object also serves as the lock for
        /// Login and Logout.
        /// </summary>
        static readonly EventWaitHandle _loginEvent = new EventWaitHandle(false, EventResetMode.ManualReset, QUAREVIA.IM.Service.ControllerContract.Constants.LoginCompletedName);
        /// <summary>
        /// Starts with a null host so that onLogin and OnExit have an invoker to call before Start
        /// replaces it.
        /// </summary>
        private static IcCommandInvoker _icCommandInvoker = new IcCommandInvoker(null);

        static ISynchronizeInvoke SynchronizeInvoke {
            get { return IMWindowManager.SyncInvoke; }
        }

        /// <summary>
        /// _settings and _loginInfo hold the values from the last Login that actually started a
        /// login. Redirect repeats that login with them, and onLogin copies Rom and Login onto the
        /// current user.
        /// </summary>
        ConnectionSettings _settings;
        LoginInfo _loginInfo;
        private void onLogin(object o, SoapLoginEventArgs e) {
            Log.Debug("Login sequence complete");
            // When raised off the UI thread, the handler re-invokes itself there with the same
            // arguments and returns. If SyncInvoke is null, it runs on the calling thread.
            if (SynchronizeInvoke != null && SynchronizeInvoke.InvokeRequired) {
                Log.Debug("Calling with SynchronizeInvoke");
                SynchronizeInvoke.Invoke(new EventHandler<SoapLoginEventArgs>(onLogin), new Object[] { o, e });
                return;
            }

            bool loginSuccessful = e.Exception == null;
            if (loginSuccessful) {
                Log.Debug("Login successful");
                User user = IMWindowManager.Instance.CurrentUser;
                if (user != null) {
                    // A Rom value that does not fit an unsigned 32-bit integer makes
                    // Convert.ToUInt32 throw at this point.
                    user.SystemId = Convert.ToUInt32(_loginInfo.Rom);
                    user.CustomerName = _loginInfo.Login;
                }
                Log.Debug("loginSuccessfullEvent set");
                // Set only on success; a failed login leaves the event unsignalled.
                _loginEvent.Set();
            }
            else {
                Log.Error(e.Exception, "Login failed");
            }

            // Runs for both outcomes, so the invoker also learns of failures.
            _icCommandInvoker.OnLogin(loginSuccessful);
        }

        void IExtAppController.Start(IExtAppControllerCallback host) {
            Log.Debug("Start");
            // The host is cast to the IM callback contract, so a host object without it throws
            // InvalidCastException. The static invoker is replaced and registered for dependency
            // injection.
            _icCommandInvoker = new IcCommandInvoker((QUAREVIA.IM.Service.ControllerContract.IIMControllerCallback)host);
            DependencyInjector.AddComponent(typeof(IIcCommandInvoker), _icCommandInvoker);
        }

        void IExtAppController.Login(ConnectionSettings settings, LoginInfo loginInfo) {
            // The lock stops a concurrent Login or Logout from interleaving between the
            // LoggedIn/TryingToRelogin check and the start of the login.
            lock (_loginEvent) {
                Log.Debug("Login: {0}, rom: {1}, sessionId: {2})", loginInfo.Login, loginInfo.Rom, loginInfo.SessionId);
                SoapLoginModule loginModule = SoapLoginModule.GetInstance();
                // Connection settings are applied even when no new login is started.
                loginModule.SetConnectionSettings(settings);

                if (!loginModule.LoggedIn && !loginModule.TryingToRelogin) {
                    string username = loginInfo.Rom.ToString();
                    // For example, Rom 42 with login "trader", password "pw" and session "s1"
                    // gives username "42" and password "trader,pw,s1".
                    string password = String.Format("{0},{1},{2}", loginInfo.Login, loginInfo.Password, loginInfo.SessionId);
                    // When either value is empty, a fresh GUID string serves as both the username
                    // and the password.
                    if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password)) {
                        Guid guid = Guid.NewGuid();
                        username = guid.ToString();
                        password = username;
                        Log.Debug("Guest mode: {0}, {1}", username, password);
                    }
                    _settings = settings;
                    _loginInfo = loginInfo;
                    ILoginInformation logonInfo = new LoginInformation(username, password);
                    // Returns at once; the result arrives later through onLogin.
                    loginModule.AsyncLogin(logonInfo, onLogin);
                }
                else {
                    Log.Debug("LoginModule is already logged in or trying to relogin");
                }
            }
        }

        /// <summary>
        /// Depends on _settings and _loginInfo from an earlier Login. The redirector is set between
        /// Logout and Login so that the repeated login sees the new host and port.
        /// </summary>
        void IExtAppController.Redirect(string hostname, ushort port) {
            IExtAppController appController = this;
            appController.Logout();
            SoapLoginModule.GetInstance().SetRedirector(hostname, port);
            appController.Login(_settings, _loginInfo);
        }

        public void Logout() {
            lock (_loginEvent) {
                Log.Debug("Logout (loginSuccessfullEvent reset)");
                // Reset first, so the named event stops reading as signalled even when the module
                // is already logged out.
                _loginEvent.Reset();

                if (SoapLoginModule.GetInstance().LoggedIn) {
                    SoapLoginModule.GetInstance().Logout();
                }
                else {
                    Log.Debug("LoginModule is already logged out");
                }
            }
        }

        bool IExtAppController.IsAlive() {
            // IsInitialized is checked first, so Instance is never touched before the window
            // manager exists.
            bool isAlive = IMWindowManager.IsInitialized && IMWindowManager.Instance.IsAlive();
            Log.Debug("IsAlive: {0}", isAlive);
            return isAlive;
        }

        /// <summary>
        /// Application.Exit(CancelEventArgs) lets open forms veto closing. If any form does, or if
        /// anything here throws, the process is killed.
        /// </summary>
        void IExtAppController.Stop() {
            try {
                Log.Debug("Stop");
                // Exit runs on the UI thread, where closing the forms destroys their handles and
                // so ends the application context, which tells the host OnExit.
                if (SynchronizeInvoke != null && SynchronizeInvoke.InvokeRequired) {
                    SynchronizeInvoke.Invoke(new MethodInvoker(() => ((IExtAppController)this).Stop()), null);
                    return;
                }
                SoapLoginModule.GetInstance().Logout();
                CancelEventArgs cancelArgs = new CancelEventArgs();
                System.Windows.Forms.Application.Exit(cancelArgs);
                if (cancelArgs.Cancel) {
                    Process.GetCurrentProcess().Kill();
                }
            }
            catch {
                Process.GetCurrentProcess().Kill();
            }
        }

        void IExtAppController.Show() {
            Log.Debug("ShowIM");
            if (SynchronizeInvoke != null && SynchronizeInvoke.InvokeRequired) {
                Log.Debug("Calling with SynchronizeInvoke");
                // The lambda calls through the interface cast because Show is an explicit
                // interface implementation.
                SynchronizeInvoke.Invoke(new MethodInvoker(() => ((IExtAppController)this).Show()), null);
                return;
            }
            
            IMWindowManager.Instance.ShowBuddyList();
        }

        void IExtAppController.SetPath(PathInfo pathInfo) {
            throw new NotImplementedException();
        }

        void QUAREVIA.IM.Service.ControllerContract.IIMController.CreateRequest(RequestInfo requestInfo) {
            Log.Debug("CreateRequest RequestInfo: ({0}, {1}, {2}, {3}, {4})",
                requestInfo.CustomerName, requestInfo.EMail, requestInfo.SystemGroup, requestInfo.UserName, requestInfo.Version);
            if (SynchronizeInvoke != null && SynchronizeInvoke.InvokeRequired) {
                Log.Debug("Calling with SynchronizeInvoke");
                SynchronizeInvoke.Invoke(new MethodInvoker(() => ((IIMController)this).CreateRequest(requestInfo)), null);
                return;
            }
            User user = IMWindowManager.Instance.CurrentUser;
            // Version is copied only when the host supplies one; otherwise the user keeps its
            // previous value.
            if (user != null && requestInfo.Version != null) {
                user.Version = requestInfo.Version;
            }
            IMWindowManager.Instance.ShowLiveChatConversation(requestInfo.Text);
        }

        void QUAREVIA.IM.Service.ControllerContract.IIMController.SetEnablements(AccessMode mode) {
            Log.Debug("SetEnablements AccessMode: {0}", mode);
            if (SynchronizeInvoke != null && SynchronizeInvoke.InvokeRequired) {
                Log.Debug("Calling with SynchronizeInvoke");
                SynchronizeInvoke.Invoke(new MethodInvoker(() => ((IIMController)this).SetEnablements(mode)), null);
                return;
            }
            
            UserRole userRole;
            // Each access mode maps to one role: Help to LiveChatRep, Api to ApiAdmin, and
            // ApiAdmin to Admin. Any other value, including an unknown one, falls back to User.
            switch (mode) {
                case AccessMode.Help:
                    userRole = UserRole.LiveChatRep;
                    break;
                case AccessMode.Api:
                    userRole = UserRole.ApiAdmin;
                    break;
                case AccessMode.ApiAdmin:
                    userRole = UserRole.Admin;
                    break;
                default:
                    userRole = UserRole.User;
                    break;
            }
            Log.Debug("UserRole: {0}", userRole);
            IMWindowManager.Instance.SetUserRole(userRole);
        }

        void QUAREVIA.IM.Service.ControllerContract.IIMController.SendScreenshot() {
            Log.Debug("SendScreenshot");
            if (SynchronizeInvoke != null && SynchronizeInvoke.InvokeRequired) {
                Log.Debug("Calling with SynchronizeInvoke");
                SynchronizeInvoke.Invoke(new MethodInvoker(() => ((IIMController)this).SendScreenshot()), null);
                return;
            }
            IMWindowManager.Instance.SendScreenshot();
        }

        void QUAREVIA.IM.Service.ControllerContract.IIMController.SendScreenshotFile(string filePath, bool deleteOnComplete) {
            Log.Debug("SendScreenshotFile");
            if (SynchronizeInvoke != null && SynchronizeInvoke.InvokeRequired) {
                Log.Debug("Calling with SynchronizeInvoke");
                SynchronizeInvoke.Invoke(
                    new MethodInvoker(() =>
                                      ((IIMController)this).SendScreenshotFile(filePath, deleteOnComplete)), null);
                return;
            }
            // deleteOnComplete is passed through unchanged; the window manager decides when the
            // file counts as sent.
            IMWindowManager.Instance.SendScreenshotFile(filePath, deleteOnComplete);
        }

        void QUAREVIA.IM.Service.ControllerContract.IIMController.PushMessageToConversation(string message) {
            if (SynchronizeInvoke != null && SynchronizeInvoke.InvokeRequired) {
                Log.Debug("Calling PushMessageToConversation with SynchronizeInvoke");
                SynchronizeInvoke.Invoke(new MethodInvoker(() => ((IIMController)this).PushMessageToConversation(message)), null);
                return;
            }

            // Parameters are logged only after the hop to the UI thread, so each call logs them
            // once.
            Log.Debug("PushMessageToConversation, parameters values:");
            Log.Debug("  message = {0}", message);
            IMWindowManager.Instance.PushMessageToSelectedUser(message);
        }

        void QUAREVIA.IM.Service.ControllerContract.IIMController.PushMessageToLiveChatConversation(RequestInfo requestInfo) {
            if (SynchronizeInvoke != null && SynchronizeInvoke.InvokeRequired) {
                Log.Debug("Calling PushMessageToLiveChatConversation with SynchronizeInvoke");
                SynchronizeInvoke.Invoke(new MethodInvoker(() => ((IIMController)this).PushMessageToLiveChatConversation(requestInfo)), null);
                return;
            }

            Log.Debug("PushMessageToLiveChatConversation, parameters values:");
            Log.Debug("  requestInfo.UserName = {0}", requestInfo.UserName);
            Log.Debug("  requestInfo.CustomerName = {0}", requestInfo.CustomerName);
            Log.Debug("  requestInfo.EMail = {0}", requestInfo.EMail);
            Log.Debug("  requestInfo.SystemGroup = {0}", requestInfo.SystemGroup);
            Log.Debug("  requestInfo.Text = {0}", requestInfo.Text);
            Log.Debug("  requestInfo.Version = {0}", requestInfo.Version);
            IMWindowManager.Instance.PushMessageToLiveChatConversation(requestInfo.Text);
        }

        /// <summary>
        /// IMApplicationContext calls this when the tray form closes; it uses whichever invoker
        /// Start last installed.
        /// </summary>
        public void OnExit() {
            _icCommandInvoker.OnExit();
        }

        /// <summary>
        /// Returning null gives this remoting object an unlimited lease, so the host's proxy keeps
        /// working however long it stays idle.
        /// </summary>
        public override object InitializeLifetimeService() {
            return null;
        }
    }
}
