/*
 * The chat client's main window: a small bar that shows whether the user is signed in, opens the
 * buddy list and exits. Closing it ends the program.
 */
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.Controls.WindowFrame;
using QUAREVIA.IM.Domain.Data;

namespace QUAREVIA.IM.UI.Widgets {
    public class TrayBarForm : WindowFrame {
        private readonly Label _state = new Label();
        private readonly Timer _timer = new Timer();

        public TrayBarForm() {
            Text = BrandingHelper.Instance.ProductName;
            ClientSize = new Size(300, 70);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            _state.SetBounds(8, 8, 284, 20);
            Button buddyList = new Button();
            buddyList.Text = "Contacts";
            buddyList.SetBounds(8, 36, 100, 26);
            buddyList.Click += delegate { IMWindowManager.Instance.ShowBuddyList(); };
            Button exit = new Button();
            exit.Text = "Exit";
            exit.SetBounds(192, 36, 100, 26);
            exit.Click += delegate { Close(); };
            Controls.Add(_state);
            Controls.Add(buddyList);
            Controls.Add(exit);
            // Each 500 ms tick reads CurrentUser. That read also lets the manager notice a login,
            // logout or new contact list and refresh an open buddy list.
            _timer.Interval = 500;
            _timer.Tick += delegate { showState(); };
            _timer.Start();
            // The first call shows the state at once instead of an empty label until the first
            // tick.
            showState();
        }

        private void showState() {
            // Before CreateSyncInvoke has run, Instance would fail its check, so the bar shows
            // signed out instead.
            User user = IMWindowManager.IsInitialized ? IMWindowManager.Instance.CurrentUser : null;
            _state.Text = user == null ? "Chat: signed out" : "Chat: signed in as " + user.Name;
        }
    }
}
