/*
 * The application log on log4net. Configure loads a log4net XML configuration and hands the log
 * folder to it as the LogPath property, which the configuration's file appender names its file
 * under; with no log folder, that is the working folder. Messages take string.Format arguments.
 */
using System;
using System.IO;
using log4net;
using log4net.Config;

namespace QUAREVIA.Framework.Core.Utility
{
    public static class Log
    {
        private static readonly ILog _log = LogManager.GetLogger("QUAREVIA");

        public static void Configure(string configFilePath, string logPath)
        {
            GlobalContext.Properties["LogPath"] = logPath.Length == 0 ? Directory.GetCurrentDirectory() : logPath;
            XmlConfigurator.Configure(new FileInfo(configFilePath));
        }

        public static void Debug(string format, params object[] args)
        {
            _log.DebugFormat(format, args);
        }

        public static void Info(string format, params object[] args)
        {
            _log.InfoFormat(format, args);
        }

        public static void Warn(string format, params object[] args)
        {
            _log.WarnFormat(format, args);
        }

        public static void Error(string format, params object[] args)
        {
            _log.ErrorFormat(format, args);
        }

        public static void Error(Exception exception, string message)
        {
            _log.Error(message, exception);
        }
    }
}
