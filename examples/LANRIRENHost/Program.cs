/*
 * Plays the main trading application for the chat helper program: starts LANRIREN.exe under Mono
 * with the three tagged, escaped paths (each with a space in it), reaches its controller over IPC
 * and sends it the host's commands, printing every answer and every callback.
 * LANRIRENHost.exe [CHAT-HOST] [PORT] [REDIRECT-PORT]: the chat server stand-ins to sign in at.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.IM.Service.ControllerContract;
using Constants = QUAREVIA.Framework.Service.ApplicationControllerContract.Constants;
using IMConstants = QUAREVIA.IM.Service.ControllerContract.Constants;

namespace LANRIRENHost {
    /// <summary>
    /// Derives from MarshalByRefObject so the remote program calls these methods back across the
    /// IPC channel instead of receiving a copy of the object.
    /// </summary>
    internal class Callback : MarshalByRefObject, IIMControllerCallback {
        /// <summary>
        /// An auto-reset event releases one wait for each OnLogin, then closes again, so each login
        /// waits for its own report.
        /// </summary>
        public readonly AutoResetEvent LoginReported = new AutoResetEvent(false);

        public void OnLogin(bool success) {
            Console.WriteLine("callback: OnLogin({0})", success);
            LoginReported.Set();
        }

        public void OnExit() {
            Console.WriteLine("callback: OnExit()");
        }

        /// <summary>
        /// A null lease never expires, so the remoting infrastructure keeps the callback reachable
        /// however long the host waits between calls.
        /// </summary>
        public override object InitializeLifetimeService() {
            return null;
        }
    }

    internal static class Program {
        static int Main(string[] args) {
            string chatHost = args.Length > 0 ? args[0] : "localhost";
            // ushort.Parse throws on text that is not a number from 0 to 65535, which ends the
            // host before anything starts.
            ushort port = args.Length > 1 ? ushort.Parse(args[1]) : (ushort)18081;
            ushort redirectPort = args.Length > 2 ? ushort.Parse(args[2]) : (ushort)18082;

            string here = AppDomain.CurrentDomain.BaseDirectory;
            // The process id keeps two hosts running at once from sharing log, config and sound
            // folders.
            string root = Path.Combine(Path.GetTempPath(), "LANRIREN host " + Process.GetCurrentProcess().Id);
            string logPath = Directory.CreateDirectory(Path.Combine(root, "log files")).FullName;
            string configPath = Directory.CreateDirectory(Path.Combine(root, "config files")).FullName;
            string soundsPath = Directory.CreateDirectory(Path.Combine(root, "sound files")).FullName;
            foreach (string file in new[] { "LANRIRENConfiguration.xml", "Log4NetConfig.xml" })
                File.Copy(Path.Combine(here, file), Path.Combine(configPath, file));

            IDictionary properties = new Hashtable();
            // A port name unique to this process gives the channel the remote program uses to
            // reach the callback.
            properties["portName"] = "LANRIRENHost" + Process.GetCurrentProcess().Id;
            BinaryServerFormatterSinkProvider serverSink = new BinaryServerFormatterSinkProvider();
            // Full filter level lets incoming calls that carry object references be deserialized,
            // which the default Low level refuses.
            serverSink.TypeFilterLevel = TypeFilterLevel.Full;
            ChannelServices.RegisterChannel(new IpcChannel(properties, new BinaryClientFormatterSinkProvider(), serverSink), false);

            // The program path is quoted, while each folder path is escaped with
            // Uri.EscapeDataString and glued to its tag. For example, "log files" becomes
            // "log%20files", so every path stays a single argument despite its spaces.
            string arguments = string.Format("\"{0}\" {1}{2} {3}{4} {5}{6}", Path.Combine(here, "LANRIREN.exe"),
                Constants.LogPathTag, Uri.EscapeDataString(logPath),
                Constants.ConfigPathTag, Uri.EscapeDataString(configPath),
                Constants.SoundsPathTag, Uri.EscapeDataString(soundsPath));
            Console.WriteLine("starting: mono {0}", arguments);
            // UseShellExecute must be false to start mono directly with these arguments.
            Process program = Process.Start(new ProcessStartInfo("mono", arguments) { UseShellExecute = false });

            string url = string.Format("ipc://{0}/{1}", IMConstants.ClientProcessName, IMConstants.IM_RESOURCE_NAME);
            // Activator.GetObject only builds a proxy and contacts nothing. This is why the first
            // real call, Start, is retried below.
            IExtAppController controller = (IExtAppController)Activator.GetObject(typeof(IExtAppController), url);
            // The same proxy is cast to a second interface, so the remote object has to implement
            // both IExtAppController and IIMController.
            IIMController im = (IIMController)controller;
            Callback callback = new Callback();
            // Start is retried every 500 ms while the program is still running, for at most 60
            // failed attempts, roughly 30 seconds. After that, or once the program has exited, the
            // exception is no longer caught and ends Main.
            for (int attempt = 0; ; attempt++) {
                try {
                    controller.Start(callback);
                    break;
                }
                catch (Exception) when (attempt < 60 && !program.HasExited) {
                    Thread.Sleep(500);
                }
            }
            Console.WriteLine("Start: done");
            Console.WriteLine("IsAlive: {0}", controller.IsAlive());
            controller.Show();
            Console.WriteLine("Show: done");

            ConnectionSettings settings = new ConnectionSettings { Host = chatHost, Port = port };
            LoginInfo trader = new LoginInfo { Login = "trader", Password = "secret", Rom = "42", SessionId = "s1" };
            // The sequence is: log in, log out, try a wrong password, then log in again. Each
            // attempt waits for its own OnLogin report.
            login(controller, callback, settings, trader, "Login");
            controller.Logout();
            Console.WriteLine("Logout: done");
            login(controller, callback, settings, new LoginInfo { Login = "trader", Password = "wrong", Rom = "42", SessionId = "s1" }, "Login with a wrong password");
            login(controller, callback, settings, trader, "Login");
            Console.WriteLine("Redirect to {0}:{1}", chatHost, redirectPort);
            controller.Redirect(chatHost, redirectPort);
            // The redirect's sign-in is awaited for up to 20 seconds, but its outcome is neither
            // checked nor printed here.
            callback.LoginReported.WaitOne(TimeSpan.FromSeconds(20));

            controller.Show();
            Console.WriteLine("Show: done");
            im.CreateRequest(new RequestInfo { UserName = "trader", CustomerName = "Trader Ltd", EMail = "trader@example.com",
                SystemGroup = "Demo", Version = "1.0", Text = "Please help me with my order." });
            Console.WriteLine("CreateRequest: done");
            im.SetEnablements(AccessMode.Help);
            Console.WriteLine("SetEnablements(Help): done");
            im.PushMessageToConversation("Hello from the main application.");
            Console.WriteLine("PushMessageToConversation: done");
            im.PushMessageToLiveChatConversation(new RequestInfo { Text = "One more detail about my order." });
            Console.WriteLine("PushMessageToLiveChatConversation: done");
            im.SendScreenshot();
            Console.WriteLine("SendScreenshot: done");
            string shot = Path.Combine(root, "chart shot.png");
            File.WriteAllBytes(shot, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            // The printout checks afterward whether the file still exists, which shows how the
            // program handled the second argument, true.
            im.SendScreenshotFile(shot, true);
            Console.WriteLine("SendScreenshotFile: done, file deleted: {0}", !File.Exists(shot));
            // The pause is given in milliseconds; a value that is not an integer makes int.Parse
            // throw.
            if (Environment.GetEnvironmentVariable("LANRIREN_HOST_PAUSE") != null)
                Thread.Sleep(int.Parse(Environment.GetEnvironmentVariable("LANRIREN_HOST_PAUSE")));

            // Stop can end the remote program before its reply arrives, so the resulting exception
            // is printed rather than ending the host.
            try {
                controller.Stop();
            }
            catch (Exception ex) {
                Console.WriteLine("Stop: the connection closed ({0})", ex.GetType().Name);
            }
            // Waits at most 20 seconds for the program to exit. The log is read either way, and
            // ReadAllLines throws if the log file was never written.
            program.WaitForExit(20000);
            Console.WriteLine("program exited: {0}", program.HasExited);
            Console.WriteLine("log ({0}):", Path.Combine(logPath, "LANRIREN.log"));
            // Lines containing " DEBUG " are left out, so the printout shows only the other log
            // levels.
            foreach (string line in File.ReadAllLines(Path.Combine(logPath, "LANRIREN.log")))
                if (!line.Contains(" DEBUG "))
                    Console.WriteLine("  " + line);
            return 0;
        }

        /// <summary>
        /// Prints the attempt, sends it, and waits up to 20 seconds for OnLogin. A missing report
        /// is printed, and the run goes on regardless.
        /// </summary>
        static void login(IExtAppController controller, Callback callback, ConnectionSettings settings, LoginInfo info, string what) {
            Console.WriteLine("{0}: {1}/{2}", what, info.Login, info.Password);
            controller.Login(settings, info);
            if (!callback.LoginReported.WaitOne(TimeSpan.FromSeconds(20)))
                Console.WriteLine("no OnLogin within 20 s");
        }
    }
}
