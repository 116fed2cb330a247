/*
 * What the chat helper program tells its chat windows about where it runs.
 */
using System.IO;

namespace QUAREVIA.IM.Service.ClientContract {
    public interface IIMExecutionContext {
        DirectoryInfo GetSoundsDirPath();
    }
}
