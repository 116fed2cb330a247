/*
 * Names shared by the chat helper program and the main application: the process name, which is
 * also the IPC port, the chat resource the helper signs in as, which is also the IPC object's
 * name, and the named event set while a login has succeeded.
 */
namespace QUAREVIA.IM.Service.ControllerContract {
    public static class Constants {
        public const string ClientProcessName = "LANRIREN";
        public const string IM_RESOURCE_NAME = "IMClient";
        public const string LoginCompletedName = "LANRIREN.LoginCompleted";
    }
}
