/*
 * The chat helper program's start: its argument tags, the components built from the
 * configuration, the controller's IsAlive and Stop, and the invoker before the host is known.
 */
using System;
using System.IO;
using System.Reflection;
using QUAREVIA.Application.LANRIREN;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.IM.UI.Widgets;
using QUAREVIA.Metadata.Service.LoginContract;
using Xunit;

namespace LANRIREN.Tests {
    /// <summary>
    /// These tests call the program class's private static helpers by name through reflection, and
    /// build components from the configuration file copied into a temporary folder. Other tests run
    /// the controller on a UI thread whose context holds a tray form and that controller, so Stop
    /// ends the message loop, and they check that the command invoker ignores calls when it has no
    /// host.
    /// </summary>
    public class StartTests {
        private static object callApp(string method, params object[] args) {
            Type app = typeof(IMControllerImpl).Assembly.GetType("QUAREVIA.Application.LANRIREN.LANRIRENApp");
            try {
                // The flags find only static, non-public methods; a misspelt name leaves GetMethod
                // returning null, and the Invoke call then fails with a NullReferenceException.
                return app.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
            }
            catch (TargetInvocationException ex) {
                // Rethrowing the inner exception lets Assert.Throws see the helper's own exception
                // type instead of the reflection wrapper.
                throw ex.InnerException;
            }
        }

        [Fact]
        public void ArgumentsAreTakenOnlyWithTheirTags() {
            Assert.True((bool)callApp("isLogPathTagPresent", Constants.LogPathTag + "/tmp/log"));
            // A log path tag with no path after it does not count, while the sounds tag on its own
            // does.
            Assert.False((bool)callApp("isLogPathTagPresent", Constants.LogPathTag));
            // The config check does not accept an argument that carries the log tag.
            Assert.False((bool)callApp("isConfigPathTagPresent", Constants.LogPathTag + "/tmp/config"));
            Assert.True((bool)callApp("isConfigPathTagPresent", Constants.ConfigPathTag + "/tmp/config"));
            Assert.True((bool)callApp("isSoundsPathTagPresent", Constants.SoundsPathTag));
        }

        [Fact]
        public void ComponentsAreBuiltFromTheConfigurationInTheConfigFolder() {
            // A new folder named by a Guid keeps runs apart; it is deleted at the end only when
            // every assertion before that has passed.
            string configPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(StartTests).Assembly.Location), "LANRIRENConfiguration.xml"), Path.Combine(configPath, "LANRIRENConfiguration.xml"));

            ComponentManager manager = (ComponentManager)callApp("GetComponentManager", configPath);

            IUserSession session = manager.GetInstance<IUserSession>();
            // The manager registers what it builds, so the dependency injector returns that same
            // session instance.
            Assert.Same(session, DependencyInjector.GetComponent<IUserSession>());
            Assert.NotEmpty(Directory.GetFiles(configPath, "*.settings"));
            // A type that was not configured cannot be requested and throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => manager.GetInstance<IDisposable>());
            Directory.Delete(configPath, true);
        }

        [Fact]
        public void AComponentOfAnUnknownTypeIsRefused() {
            // A component type that cannot be loaded makes the constructor throw
            // TypeLoadException.
            Assert.Throws<TypeLoadException>(() => new ComponentManager(
                "<Components><Component Type=\"QUAREVIA.Missing, QUAREVIA.IM\" /></Components>", null));
        }

        [Fact]
        public void TheControllerIsAliveAndStopEndsTheProgramTellingTheHost() {
            IMControllerImpl controller = new IMControllerImpl();
            IExtAppController app = controller;
            HostCallback host = new HostCallback();
            using (UiThread ui = new UiThread(() => new IMApplicationContext(new TrayBarForm(), controller))) {
                app.Start(host);
                Assert.True(app.IsAlive());

                app.Stop();

                // The join shows that Stop ended the loop on its own; the UiThread's Dispose then
                // finds the thread dead and skips Exit.
                Assert.True(ui.Join(5000));
                Assert.Contains("OnExit", host.Calls);
            }
        }

        [Fact]
        public void TheInvokerWithoutAHostTellsNobody() {
            // With a null host, OnLogin and OnExit must return without throwing.
            IcCommandInvoker invoker = new IcCommandInvoker(null);
            invoker.OnLogin(true);
            invoker.OnExit();
            HostCallback host = new HostCallback();
            new IcCommandInvoker(host).OnLogin(false);
            Assert.Equal(new[] { "OnLogin(False)" }, host.Calls);
        }
    }
}
