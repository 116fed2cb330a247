/*
 * Holds the sounds directory handed out through IIMExecutionContext. It defaults to the
 * executable's startup folder, and a replacement path is accepted only if that directory exists;
 * otherwise it is logged and ignored.
 */
using System;
using System.IO;
using System.Windows.Forms;
using QUAREVIA.IM.Service.ClientContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Application.LANRIREN {
    internal class IMExecutionContext : IIMExecutionContext {
        DirectoryInfo _soundsDirPath = new DirectoryInfo(System.Windows.Forms.Application.StartupPath);
        
        DirectoryInfo IIMExecutionContext.GetSoundsDirPath() {
            return _soundsDirPath;
        }

        internal void SetSoundsDirPath(string path) {
            // A rejected path leaves the previous directory, usually the startup folder, in place.
            if (!String.IsNullOrEmpty(path) && Directory.Exists(path))
                _soundsDirPath = new DirectoryInfo(path);
            else
                Log.Error(String.Format("Sounds path '{0}' does not exist.", path));
        }
    }
}
