/*
 * The chat windows driven through the controller's IM commands, signed in at a chat server
 * stand-in: the buddy list, conversations, live chat, screenshots and the user's role.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ChatServerStandIn;
using QUAREVIA.Application.LANRIREN;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.IM.Domain.Data;
using QUAREVIA.IM.Service.ControllerContract;
using QUAREVIA.IM.UI.Widgets;
using Xunit;

namespace LANRIREN.Tests {
    public class WindowTests : IDisposable {
        private readonly UiThread _ui = new UiThread(() => new ApplicationContext(new Form()));
        private readonly HostCallback _host = new HostCallback();
        private readonly IMControllerImpl _controller = new IMControllerImpl();
        private readonly ConnectionSettings _settings;
        private readonly ChatServer _server;

        public WindowTests() {
            _server = ChatServers.Start(out _settings);
            IExtAppController app = _controller;
            app.Start(_host);
            app.Login(_settings, ChatServers.Trader("secret"));
            Assert.True(_host.LoginReported.WaitOne(10000));
        }

        public void Dispose() {
            _controller.Logout();
            _server.Stop();
            _ui.Dispose();
        }

        /// <summary>
        /// The same controller seen as IIMController, which receives the chat commands.
        /// </summary>
        private IIMController im {
            get { return _controller; }
        }

        [Fact]
        public void TheOpenBuddyListFollowsTheLoginAndSelectsAContactThatPushedMessagesGoTo() {
            IExtAppController app = _controller;
            // Showing the buddy list while logged out leaves no contact selected, so the selection
            // below can only come from the login that follows.
            app.Logout();
            app.Show();
            Assert.Null(IMWindowManager.Instance.SelectedUser);
            app.Login(_settings, ChatServers.Trader("secret"));
            Assert.True(_host.LoginReported.WaitOne(10000));

            im.PushMessageToConversation("hello");

            // After the login the list selects alice, the first buddy of the account, and the
            // pushed message goes to her.
            Assert.Equal("alice", IMWindowManager.Instance.SelectedUser);
            Assert.Equal(new[] { "42 -> alice: hello" }, _server.Delivered);
        }

        [Fact]
        public void APushWithNoContactSelectedIsNotSent() {
            // The buddy list was never shown, so nothing is selected and the push is dropped.
            im.PushMessageToConversation("hello");

            Assert.Empty(_server.Delivered);
        }

        [Fact]
        public void ARequestOpensTheLiveChatWithItsTextAndPushesAddToIt() {
            // CreateRequest opens the live chat, sends the request text as its first message and
            // copies the version onto the current user.
            im.CreateRequest(new RequestInfo { Text = "help me", Version = "2.1" });
            im.PushMessageToLiveChatConversation(new RequestInfo { Text = "more" });

            Assert.Equal(new[] { "42 -> LiveChat: help me", "42 -> LiveChat: more" }, _server.Delivered);
            Assert.Equal("2.1", IMWindowManager.Instance.CurrentUser.Version);
        }

        [Fact]
        public void AScreenshotGoesToTheCurrentConversation() {
            im.CreateRequest(new RequestInfo { Text = "look" });

            im.SendScreenshot();

            // Entry 0 is the request text "look"; the screenshot arrives second as a file named
            // screenshot.png followed by its size in parentheses.
            Assert.StartsWith("42 -> LiveChat: file screenshot.png (", _server.Delivered[1]);
        }

        [Fact]
        public void AScreenshotFileIsSentAndDeletedOnlyWhenAsked() {
            string kept = Path.GetTempFileName();
            string deleted = Path.GetTempFileName();
            File.WriteAllBytes(kept, new byte[3]);
            File.WriteAllBytes(deleted, new byte[5]);

            // With no conversation open the file is not sent, and because the delete flag is false
            // it is kept.
            im.SendScreenshotFile(kept, false);
            Assert.True(File.Exists(kept));
            Assert.Empty(_server.Delivered);

            im.CreateRequest(new RequestInfo { Text = "files" });
            im.SendScreenshotFile(kept, false);
            im.SendScreenshotFile(deleted, true);

            Assert.True(File.Exists(kept));
            Assert.False(File.Exists(deleted));
            // Entry 0 is "files" and entry 1 is the kept file, so entry 2 is the deleted file,
            // which is reported with its real size of 5 bytes.
            Assert.Equal("42 -> LiveChat: file " + Path.GetFileName(deleted) + " (5 bytes)", _server.Delivered[2]);
            File.Delete(kept);
        }

        [Fact]
        public void TheAccessModeDecidesTheRole() {
            // The mapping traced here is Help to LiveChatRep, Api to ApiAdmin, ApiAdmin to Admin
            // and Trade to User.
            im.SetEnablements(AccessMode.Help);
            Assert.Equal(UserRole.LiveChatRep, IMWindowManager.Instance.Role);
            im.SetEnablements(AccessMode.Api);
            Assert.Equal(UserRole.ApiAdmin, IMWindowManager.Instance.Role);
            im.SetEnablements(AccessMode.ApiAdmin);
            Assert.Equal(UserRole.Admin, IMWindowManager.Instance.Role);
            im.SetEnablements(AccessMode.Trade);
            Assert.Equal(UserRole.User, IMWindowManager.Instance.Role);
        }
    }
}
