/*
 * Starts the chat helper process. Main reads up to three positional arguments: the log path, the
 * config path and the sounds path. Each is accepted only when it begins with its expected tag, and
 * is then URL-unescaped. Main then sets up logging, UI defaults and exception hooks. Only when a
 * config path arrived as the second argument does it build the components, start the IPC server
 * with a new controller and run the message loop. Unhandled exceptions from three sources all go
 * to one handler that logs them and, when _isDebugMode is true, shows them on the UI thread and
 * exits.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Exceptions;
using QUAREVIA.IM;
using QUAREVIA.IM.Service.ClientContract;
using QUAREVIA.IM.Service.ControllerContract;
using QUAREVIA.IM.Service.Ipc;
using QUAREVIA.IM.Service.Login;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.IM.UI.Widgets;
using QUAREVIA.Metadata.Service.Login;
using QUAREVIA.Metadata.Service.LoginContract;
using QUAREVIA.Metadata.Service.PreferencesContract;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.WindowFrame;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;
using Constants = QUAREVIA.Framework.Service.ApplicationControllerContract.Constants;

namespace QUAREVIA.Application.LANRIREN {
    internal static class LANRIRENApp {
        /// <summary>
        /// readConfigText looks for this first under the config path, then relative to the process
        /// working directory.
        /// </summary>
        private const string CONFIG_FILE_NAME = "LANRIRENConfiguration.xml";
        public const string LOG_CONFIG_FILE = "Log4NetConfig.xml";
        /// <summary>
        /// Gates showExceptionMsgAndExit; while it is false, unhandled exceptions are only logged.
        /// </summary>
        private static bool _isDebugMode;

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed unless the DEBUG
        /// symbol is defined, so only such builds can set the flag.
        /// </summary>
        [Conditional("DEBUG")]
        static void setDebugFlag() {
            _isDebugMode = true;
        }

        /// <summary>
        /// The argument must be strictly longer than the tag, so a bare tag with nothing after it
        /// is rejected.
        /// </summary>
        static bool isLogPathTagPresent(string parameter) {
            return
                parameter.Length > Constants.LogPathTag.Length &&
                parameter.Substring(0, Constants.LogPathTag.Length) == Constants.LogPathTag;
        }

        static bool isConfigPathTagPresent(string parameter) {
            return
                parameter.Length > Constants.ConfigPathTag.Length &&
                parameter.Substring(0, Constants.ConfigPathTag.Length) == Constants.ConfigPathTag;
        }

        /// <summary>
        /// Unlike the other two checks, this accepts an argument that is exactly the tag. That
        /// yields an empty sounds path, which initializeComponents then skips.
        /// </summary>
        static bool isSoundsPathTagPresent(string parameter) {
            return parameter.StartsWith(Constants.SoundsPathTag);
        }

        /// <summary>
        /// Main calls this before checking the paths, so both may be empty strings when no matching
        /// tags were found.
        /// </summary>
        static void initializeLogger(string configPath, string logPath) {
            Log.Configure(Path.Combine(configPath, LOG_CONFIG_FILE), logPath);
        }

        /// <summary>
        /// The callback receives initialized objects and gives any IPreferencesManager the local
        /// config path. Startup runs before returning, so callers get started instances.
        /// </summary>
        static ComponentManager GetComponentManager(string configPath) {
            string configText = readConfigText(configPath);
            ComponentManager componentManager = new ComponentManager(configText, delegate(Object initializedObject) {
                IPreferencesManager pm = initializedObject as IPreferencesManager;
                if (pm != null)
                    pm.SetLocalConfigPath(configPath);
            });
            componentManager.Startup();
            return componentManager;
        }

        private static string readConfigText(string configPath)
        {
            string result;
            string configFileName = Path.Combine(configPath, CONFIG_FILE_NAME);

            // The fallback is the bare file name, which resolves against the current working
            // directory. If neither file exists, File.ReadAllText throws FileNotFoundException,
            // which reaches Main's general catch.
            if (File.Exists(configFileName))
            {
                result = File.ReadAllText(configFileName);
            }
            else
            {
                result = File.ReadAllText(CONFIG_FILE_NAME);
            }
            return result;
        }

        static void initializeComponents(string configPath, string soundsPath) {
            // The context is registered and given its sounds path before the component manager
            // starts, so components resolving IIMExecutionContext during Startup can find it.
            IMExecutionContext ctx = new IMExecutionContext();
            DependencyInjector.AddComponent(typeof(IIMExecutionContext), ctx);
            //if path to sounds is presented as an application argument
            if (!string.IsNullOrEmpty(soundsPath)) {
                ctx.SetSoundsDirPath(soundsPath);
            }
            ComponentManager componentManager = GetComponentManager(configPath);
            IUserSession userSession = componentManager.GetInstance<IUserSession>();
            userSession.Resource = QUAREVIA.IM.Service.ControllerContract.Constants.IM_RESOURCE_NAME;
            SoapLoginModule.GetInstance().GetType(); // To avoid splitter removal by optimizer
        }

        [STAThread]
        static void Main(string[] args) {
            // Declared outside the try so the finally block can stop it. The WaitHandle catch uses
            // it to tell whether startup got as far as creating the server.
            IpcServer ipcServer = null;
            try {
                Thread.CurrentThread.Name = string.Format("{0} UI Thread", QUAREVIA.IM.Service.ControllerContract.Constants.ClientProcessName);
                //Log is initialized only if log path tag is presented as an application argument
                string logPath = String.Empty;
                // Arguments are positional: a tag in the wrong slot is ignored. Values arrive
                // percent-escaped; for example, "C%3A%5CLogs" unescapes to "C:\Logs".
                if (args.Length > 0 && isLogPathTagPresent(args[0])) {
                    logPath = args[0].Substring(Constants.LogPathTag.Length);
                    logPath = Uri.UnescapeDataString(logPath);
                }
                //Config path
                string configPath = string.Empty;
                if (args.Length > 1 && isConfigPathTagPresent(args[1])) {
                    configPath = args[1].Substring(Constants.ConfigPathTag.Length);
                    configPath = Uri.UnescapeDataString(configPath);
                }

                //Sounds path
                string soundsPath = string.Empty;
                if (args.Length > 2 && isSoundsPathTagPresent(args[2])) {
                    soundsPath = args[2].Substring(Constants.SoundsPathTag.Length);
                    soundsPath = Uri.UnescapeDataString(soundsPath);
                }

                initializeLogger(configPath, logPath);
                // Logging is already configured at this point, so a missing log path is recorded
                // together with the raw arguments.
                if (logPath.Length == 0) {
                    string firstArg = args.Length > 0 ? args[0] : string.Empty;
                    string secondArg = args.Length > 1 ? args[1] : string.Empty;

                    Log.Warn("No log path, arguments are: ({0}) ({1}) ", firstArg, secondArg);
                }

                System.Windows.Forms.Application.VisualStyleState = System.Windows.Forms.VisualStyles.VisualStyleState.NoneEnabled;
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
                // Created here on the UI thread. The controller and showExceptionMsgAndExit later
                // use IMWindowManager.SyncInvoke to marshal their calls onto this thread.
                IMWindowManager.CreateSyncInvoke();
                setDebugFlag();

                // The three hooks cover the framework's exception processor, exceptions on the
                // Windows Forms UI thread, and exceptions on any other thread; all three end in
                // processUnhandledException.
                ExceptionProcessor.Instance.ExceptionOccurred += unhandledExceptionOccurred;
                System.Windows.Forms.Application.ThreadException += managedUEHandler;
                AppDomain.CurrentDomain.UnhandledException += currentDomain_UnhandledException;

                BrandingHelper.Instance.Initialize(new LANRIRENBrandInfo());
                WindowFrame.BrandingIcon = (Icon)BrandingHelper.Instance.Icon;
                
                ExceptionManager.Init();
                // Both the argument count and a non-empty config path are required; otherwise the
                // user is told the program is not meant to be started by hand.
                if ((args.Length >= 2) && (configPath.Length > 0)) {
                    initializeComponents(configPath, soundsPath);

                    IMControllerImpl controller = new IMControllerImpl();
                    ipcServer = new IpcServer();
                    // The server is started before Run because Run blocks until the message loop
                    // ends.
                    ipcServer.Start(controller);
                    // TrayBarForm is the main form; closing it ends the loop through
                    // IMApplicationContext.OnMainFormClosed.
                    System.Windows.Forms.Application.Run(new IMApplicationContext(new TrayBarForm(), controller));
                }
                else {
                    MessageBox.Show("This program should not be started by user");
                }
            }
            catch (WaitHandleCannotBeOpenedException) {
                // Treated as a manual launch only when the exception is thrown before the IPC
                // server exists; after that it is swallowed without a message.
                if (null == ipcServer)
                    MessageBox.Show("This program should not be started by user.");
            }
            catch (Exception ex) {
                processUnhandledException(ex);
            }

            finally {
                // Runs on every exit path, whether the message loop ended normally or an exception
                // was caught.
                if (ipcServer != null) {
                    ipcServer.Stop();
                }
                Log.Info("===== Application terminated =====");
            }
        }

        private delegate void showExceptionMsgAndExitDelegate(string msg);
        /// <summary>
        /// Called from another thread, it re-invokes itself synchronously on the UI thread and
        /// returns, so the message box is shown there. Environment.Exit(0) then ends the process
        /// with exit code zero.
        /// </summary>
        private static void showExceptionMsgAndExit(string msg) {
            if (_isDebugMode) {
                if (IMWindowManager.SyncInvoke.InvokeRequired) {
                    IMWindowManager.SyncInvoke.Invoke(new showExceptionMsgAndExitDelegate(showExceptionMsgAndExit), new object[] { msg });
                    return;
                }
                MessageBox.Show(msg);
                Environment.Exit(0);
            }
        }

        static void managedUEHandler(object sender, ThreadExceptionEventArgs ueArgs) {
            processUnhandledException(ueArgs.Exception);
        }

        static void currentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs ea) {
            // ExceptionObject need not be an Exception. In that case the as cast passes null, and
            // processUnhandledException substitutes its placeholder text.
            processUnhandledException(ea.ExceptionObject as Exception);
        }

        static void unhandledExceptionOccurred(Exception exception, string lastMessage) {
            processUnhandledException(exception);
        }

        static void processUnhandledException(Exception ex) {
            // These placeholders remain only when ex is null.
            string exceptionMessage = "Unknown message, ex must be null";
            string exceptionString = "Unknown string, ex must be null";
            if (ex != null) {
                exceptionMessage = ex.Message;
                exceptionString = ex.ToString();
            }
            // Logged before any message box, so the error is recorded even when _isDebugMode is
            // false and nothing is shown.
            Log.Error(ex, "Error");
            // {2} is the newline, so the details appear after a blank line, followed by the full
            // ToString output including the stack trace.
            string msg =
                string.Format(
                    "IM experienced an unhandled exception '{0}' on the '{1}' thread.  {2}{2} Exception details: {2} {3}",
                    exceptionMessage, Thread.CurrentThread.Name, Environment.NewLine, exceptionString);

            showExceptionMsgAndExit(msg);
        }
    }
}
