/*
 * The credentials of one sign-in, and the session that the chat client signs in under.
 */
namespace QUAREVIA.Metadata.Service.LoginContract {
    public interface ILoginInformation {
        string UserName { get; }

        string Password { get; }
    }

    public interface IUserSession {
        /// <summary>
        /// The name of the client within the user's session, sent with every sign-in.
        /// </summary>
        string Resource { get; set; }
    }
}
