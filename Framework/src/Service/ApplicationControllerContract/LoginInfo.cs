/*
 * The data the main application hands to a helper program: where to sign in, who signs in, and
 * the paths it may change.
 */
using System;

namespace QUAREVIA.Framework.Service.ApplicationControllerContract
{
    [Serializable]
    public class ConnectionSettings
    {
        public string Host { get; set; }

        public ushort Port { get; set; }
    }

    [Serializable]
    public class LoginInfo
    {
        public string Login { get; set; }

        public string Password { get; set; }

        public string Rom { get; set; }

        public string SessionId { get; set; }
    }

    [Serializable]
    public class PathInfo
    {
    }
}
