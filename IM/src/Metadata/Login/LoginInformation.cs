/*
 * The credentials of one sign-in, and the user session component that the configuration lists.
 */
using QUAREVIA.Metadata.Service.LoginContract;

namespace QUAREVIA.Metadata.Service.Login {
    public class LoginInformation : ILoginInformation {
        public LoginInformation(string userName, string password) {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; private set; }

        public string Password { get; private set; }
    }

    public class UserSession : IUserSession {
        public string Resource { get; set; }
    }
}
