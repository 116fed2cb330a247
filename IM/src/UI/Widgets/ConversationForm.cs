/*
 * One conversation: what was sent to the contact, through the chat server, with a box to type
 * more. Each sent message plays the Message.wav sound of the sounds folder, where there is one.
 */
using System;
using System.Drawing;
using System.IO;
using System.Media;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.WindowFrame;
using QUAREVIA.IM.Service.ClientContract;
using QUAREVIA.IM.Service.Login;

namespace QUAREVIA.IM.UI.Widgets {
    /// <summary>
    /// Each conversation window belongs to one contact name. IMWindowManager keeps one open window
    /// per name and makes a new one only when the old one was disposed.
    /// </summary>
    internal class ConversationForm : WindowFrame {
        private readonly IMWindowManager _manager;
        private readonly TextBox _history = new TextBox();
        private readonly TextBox _input = new TextBox();

        public ConversationForm(IMWindowManager manager, string contact) {
            _manager = manager;
            Contact = contact;
            Text = contact == IMWindowManager.LiveChatName ? "Live chat" : "Conversation with " + contact;
            ClientSize = new Size(360, 260);
            _history.Multiline = true;
            _history.ReadOnly = true;
            _history.ScrollBars = ScrollBars.Vertical;
            _history.Dock = DockStyle.Fill;
            _input.Dock = DockStyle.Bottom;
            // Enter sends only a non-empty box. The box is cleared even when Send returns false;
            // the failed line stays in the history marked as not sent.
            _input.KeyDown += (sender, e) => {
                if (e.KeyCode == Keys.Enter && _input.Text.Length > 0) {
                    Send(_input.Text);
                    _input.Clear();
                }
            };
            Controls.Add(_history);
            Controls.Add(_input);
            // Activating a window makes it the manager's current conversation, which
            // SendScreenshot and SendScreenshotFile deliver to.
            Activated += delegate { _manager.CurrentConversation = this; };
        }

        public string Contact { get; private set; }

        public bool Send(string text) {
            return deliver("me: " + text, "Send", "Text", text);
        }

        public bool SendFile(string fileName, byte[] content) {
            return deliver(string.Format("me: [file] {0} ({1} bytes)", fileName, content.Length),
                "SendFile", "FileName", fileName, "Content", Convert.ToBase64String(content));
        }

        /// <summary>
        /// Puts the session and the recipient before the operation's own pairs. Send("hi") to Bob
        /// calls Send with {"Session", s, "To", "Bob", "Text", "hi"}, which SoapClient turns into
        /// one child element per pair. A send that is not signed in, or whose call throws, writes a
        /// marked history line and returns false.
        /// </summary>
        private bool deliver(string line, string operation, params object[] parameters) {
            SoapLoginModule module = SoapLoginModule.GetInstance();
            // This is set before the checks, so even a failed send makes this window the target of
            // the next screenshot.
            _manager.CurrentConversation = this;
            if (!module.LoggedIn) {
                append("(not signed in, not sent) " + line);
                Log.Warn("Not signed in: {0} to {1} is not sent.", operation, Contact);
                return false;
            }
            // The four extra slots hold the Session and To name-value pairs.
            object[] call = new object[parameters.Length + 4];
            call[0] = "Session";
            call[1] = module.Session;
            call[2] = "To";
            call[3] = Contact;
            parameters.CopyTo(call, 4);
            try {
                module.Call(operation, call);
            }
            catch (Exception ex) {
                // This catches the server's SoapFaultException, with its faultstring as the
                // message, and any transport error.
                append("(not sent: " + ex.Message + ") " + line);
                Log.Error(ex, operation + " to " + Contact + " failed");
                return false;
            }
            append(line);
            // The sound plays only after the call succeeded.
            playSound();
            return true;
        }

        private void append(string line) {
            _history.AppendText(line + Environment.NewLine);
        }

        private void playSound() {
            IIMExecutionContext context = DependencyInjector.GetComponent<IIMExecutionContext>();
            if (context == null)
                return;
            string sound = Path.Combine(context.GetSoundsDirPath().FullName, "Message.wav");
            if (!File.Exists(sound))
                return;
            try {
                // A failure to play is logged, not thrown, so the send that already went through
                // still returns true.
                new SoundPlayer(sound).Play();
            }
            catch (Exception ex) {
                Log.Error(ex, "Cannot play " + sound);
            }
        }
    }
}
