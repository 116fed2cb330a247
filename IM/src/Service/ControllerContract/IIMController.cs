/*
 * The chat commands the main application sends to the chat helper program, the callback it
 * implements, and the data those commands carry.
 */
using System;
using QUAREVIA.Framework.Service.ApplicationControllerContract;

namespace QUAREVIA.IM.Service.ControllerContract {
    public interface IIMController {
        void CreateRequest(RequestInfo requestInfo);

        void SetEnablements(AccessMode mode);

        void SendScreenshot();

        void SendScreenshotFile(string filePath, bool deleteOnComplete);

        void PushMessageToConversation(string message);

        void PushMessageToLiveChatConversation(RequestInfo requestInfo);
    }

    public interface IIMControllerCallback : IExtAppControllerCallback {
    }

    /// <summary>
    /// What the main application lets its user do, which decides the user's chat role.
    /// </summary>
    public enum AccessMode {
        Trade,
        Help,
        Api,
        ApiAdmin
    }

    [Serializable]
    public class RequestInfo {
        public string CustomerName { get; set; }

        public string EMail { get; set; }

        public string SystemGroup { get; set; }

        public string UserName { get; set; }

        public string Version { get; set; }

        public string Text { get; set; }
    }
}
