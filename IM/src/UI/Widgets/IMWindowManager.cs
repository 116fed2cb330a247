/*
 * Owns the chat windows: the buddy list and one conversation window per contact, the live chat
 * with the help desk among them. CreateSyncInvoke, called on the UI thread, makes the control
 * that other threads marshal their calls through, and the manager itself. The conversation that
 * was last used is the current one, which screenshots go to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.IM.Domain.Data;
using QUAREVIA.IM.Service.Login;

namespace QUAREVIA.IM.UI.Widgets {
    public class IMWindowManager {
        /// <summary>
        /// The help desk's name at the chat server: live chat requests go there.
        /// </summary>
        public const string LiveChatName = "LiveChat";

        private static Control _syncInvoke;
        private static IMWindowManager _instance;
        private readonly Dictionary<string, ConversationForm> _conversations = new Dictionary<string, ConversationForm>();
        private BuddyListForm _buddyList;
        private User _currentUser;

        public static void CreateSyncInvoke() {
            _syncInvoke = new Control();
            // Reading Handle creates the window handle on this thread, which Invoke needs.
            IntPtr handle = _syncInvoke.Handle;
            _instance = new IMWindowManager();
        }

        public static ISynchronizeInvoke SyncInvoke {
            get { return _syncInvoke; }
        }

        public static bool IsInitialized {
            get { return _instance != null; }
        }

        public static IMWindowManager Instance {
            get {
                QUAREVIAUtils.Verify(_instance != null, "The window manager is not created yet.");
                return _instance;
            }
        }

        public bool IsAlive() {
            return _syncInvoke.IsHandleCreated && !_syncInvoke.IsDisposed;
        }

        /// <summary>
        /// The user of the current login, null while signed out.
        /// </summary>
        public User CurrentUser {
            get {
                SoapLoginModule module = SoapLoginModule.GetInstance();
                User user = _currentUser;
                if (!module.LoggedIn)
                    user = null;
                // Each login brings a new list of contacts, and with it a new user.
                else if (user == null || !ReferenceEquals(user.Buddies, module.Buddies))
                    user = new User(module.UserName, module.Buddies);
                if (user != _currentUser) {
                    _currentUser = user;
                    // The controller asks once a login completes and the tray bar every half
                    // second, so an open buddy list follows each login, logout and redirect.
                    _syncInvoke.BeginInvoke(new MethodInvoker(refreshBuddyList));
                }
                return _currentUser;
            }
        }

        public UserRole Role { get; private set; }

        internal ConversationForm CurrentConversation { get; set; }

        public void SetUserRole(UserRole role) {
            Role = role;
            refreshBuddyList();
        }

        private void refreshBuddyList() {
            if (_buddyList != null && !_buddyList.IsDisposed)
                _buddyList.RefreshList();
        }

        public void ShowBuddyList() {
            if (_buddyList == null || _buddyList.IsDisposed)
                _buddyList = new BuddyListForm(this);
            _buddyList.RefreshList();
            _buddyList.Show();
            _buddyList.Activate();
        }

        /// <summary>
        /// The selected contact of the buddy list, null when the list is closed or nobody is
        /// selected.
        /// </summary>
        public string SelectedUser {
            get { return _buddyList == null || _buddyList.IsDisposed ? null : _buddyList.SelectedBuddy; }
        }

        internal ConversationForm ShowConversation(string contact) {
            ConversationForm conversation;
            if (!_conversations.TryGetValue(contact, out conversation) || conversation.IsDisposed) {
                conversation = new ConversationForm(this, contact);
                _conversations[contact] = conversation;
            }
            conversation.Show();
            CurrentConversation = conversation;
            return conversation;
        }

        /// <summary>
        /// A new live chat request: a fresh conversation with the help desk, opened with the
        /// request's text.
        /// </summary>
        public void ShowLiveChatConversation(string text) {
            ConversationForm conversation;
            if (_conversations.TryGetValue(LiveChatName, out conversation))
                conversation.Close();
            _conversations.Remove(LiveChatName);
            ShowConversation(LiveChatName).Send(text);
        }

        public void PushMessageToLiveChatConversation(string text) {
            ShowConversation(LiveChatName).Send(text);
        }

        public void PushMessageToSelectedUser(string message) {
            string contact = SelectedUser;
            if (contact == null) {
                Log.Warn("No contact is selected in the buddy list; the message is not sent.");
                return;
            }
            ShowConversation(contact).Send(message);
        }

        public void SendScreenshot() {
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            using (Bitmap screenshot = new Bitmap(bounds.Width, bounds.Height))
            using (MemoryStream png = new MemoryStream()) {
                using (Graphics graphics = Graphics.FromImage(screenshot))
                    graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                screenshot.Save(png, ImageFormat.Png);
                sendFile("screenshot.png", png.ToArray());
            }
        }

        public void SendScreenshotFile(string filePath, bool deleteOnComplete) {
            if (sendFile(Path.GetFileName(filePath), File.ReadAllBytes(filePath)) && deleteOnComplete)
                File.Delete(filePath);
        }

        private bool sendFile(string fileName, byte[] content) {
            if (CurrentConversation == null || CurrentConversation.IsDisposed) {
                Log.Warn("No conversation is open; {0} is not sent.", fileName);
                return false;
            }
            return CurrentConversation.SendFile(fileName, content);
        }
    }
}
