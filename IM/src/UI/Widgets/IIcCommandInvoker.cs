/*
 * What the chat client tells the main application: a login's outcome and the client's exit.
 */
namespace QUAREVIA.IM.UI.Widgets {
    public interface IIcCommandInvoker {
        void OnLogin(bool success);

        void OnExit();
    }
}
