/*
 * Runs the message loop around the tray form. When that form closes, it tells the controller
 * before the base class ends the loop.
 */
using System.Windows.Forms;
using System;

namespace QUAREVIA.Application.LANRIREN {
    /// <summary>
    /// IM application run context.
    /// </summary>
    internal sealed class IMApplicationContext : ApplicationContext {
        private IMControllerImpl _controller;

        public IMApplicationContext(Form mainForm, IMControllerImpl controller)
            : base(mainForm) {
            _controller = controller;
        }

        protected override void OnMainFormClosed(object sender, EventArgs e) {
            if (_controller != null) {
                // Called before base.OnMainFormClosed, which ends the message loop, so the
                // controller's exit notice is sent first.
                _controller.OnExit();
            }
            base.OnMainFormClosed(sender, e);
        }
    }
}
