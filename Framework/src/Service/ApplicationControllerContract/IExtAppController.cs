/*
 * The commands the main application sends to a helper program it has started, over IPC, and the
 * callback through which the helper answers.
 */
namespace QUAREVIA.Framework.Service.ApplicationControllerContract
{
    public interface IExtAppController
    {
        void Start(IExtAppControllerCallback host);

        void Login(ConnectionSettings settings, LoginInfo loginInfo);

        void Redirect(string hostname, ushort port);

        void Logout();

        bool IsAlive();

        void Stop();

        void Show();

        void SetPath(PathInfo pathInfo);
    }

    public interface IExtAppControllerCallback
    {
        void OnLogin(bool success);

        void OnExit();
    }
}
