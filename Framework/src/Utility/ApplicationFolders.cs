/*
 * The folders where the application keeps its data: the current user's roaming folder and the
 * folder shared by all users of the machine. Each is created when missing.
 */
using System;
using System.IO;

namespace QUAREVIA.Framework.Core.Utility
{
    public static class ApplicationFolders
    {
        public static string RoamingApplicationDataFolderPath
        {
            get { return getFolder(Environment.SpecialFolder.ApplicationData); }
        }

        public static string AllUsersApplicationDataFolderPath
        {
            get { return getFolder(Environment.SpecialFolder.CommonApplicationData); }
        }

        private static string getFolder(Environment.SpecialFolder folder)
        {
            return Directory.CreateDirectory(Environment.GetFolderPath(folder)).FullName;
        }
    }
}
