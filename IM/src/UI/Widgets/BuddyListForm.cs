/*
 * Lists the signed-in user's contacts, one of them selected. A double click opens the contact's conversation; users
 * other than help desk representatives may open a live chat with the help desk.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.WindowFrame;
using QUAREVIA.IM.Domain.Data;

namespace QUAREVIA.IM.UI.Widgets {
    internal class BuddyListForm : WindowFrame {
        private readonly IMWindowManager _manager;
        private readonly ListBox _buddies = new ListBox();
        private readonly Label _status = new Label();
        private readonly Button _liveChat = new Button();

        public BuddyListForm(IMWindowManager manager) {
            _manager = manager;
            Text = "Contacts";
            ClientSize = new Size(220, 300);
            _status.Dock = DockStyle.Top;
            _status.Height = 36;
            _buddies.Dock = DockStyle.Fill;
            _buddies.DoubleClick += delegate {
                if (SelectedBuddy != null)
                    _manager.ShowConversation(SelectedBuddy);
            };
            _liveChat.Text = "Live chat with the help desk";
            _liveChat.Dock = DockStyle.Bottom;
            _liveChat.Click += delegate { _manager.ShowConversation(IMWindowManager.LiveChatName); };
            Controls.Add(_buddies);
            Controls.Add(_status);
            Controls.Add(_liveChat);
        }

        public string SelectedBuddy {
            get { return (string)_buddies.SelectedItem; }
        }

        public void RefreshList() {
            User user = _manager.CurrentUser;
            string selected = SelectedBuddy;
            _buddies.Items.Clear();
            if (user != null) {
                foreach (string buddy in user.Buddies)
                    _buddies.Items.Add(buddy);
            }
            // The contact selected before stays selected, else the first one is.
            if (_buddies.Items.Count > 0)
                _buddies.SelectedIndex = selected == null ? 0 : Math.Max(0, _buddies.Items.IndexOf(selected));
            _status.Text = (user == null ? "Signed out" : "Signed in as " + user.Name) + "\nRole: " + _manager.Role;
            _liveChat.Visible = _manager.Role != UserRole.LiveChatRep;
        }
    }
}
