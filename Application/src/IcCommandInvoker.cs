/*
 * Stores the host callback passed in by IMControllerImpl.Start; the first instance, created before
 * Start, holds null.
 */
using QUAREVIA.IM.Service.ControllerContract;
using QUAREVIA.IM.UI.Widgets;

namespace QUAREVIA.Application.LANRIREN {
    internal sealed class IcCommandInvoker : IIcCommandInvoker {
        private readonly IIMControllerCallback _host;
        public IcCommandInvoker(IIMControllerCallback host) {
            _host = host;
        }

        public void OnLogin(bool success) {
            if (_host != null)
                _host.OnLogin(success);
        }

        public void OnExit() {
            if (_host != null)
                _host.OnExit();
        }
    }
}
