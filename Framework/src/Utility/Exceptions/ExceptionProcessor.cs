/*
 * The one place where the framework reports exceptions that no caller handled. The application
 * subscribes to ExceptionOccurred to log or show them.
 */
using System;

namespace QUAREVIA.Framework.Core.Utility.Exceptions
{
    public delegate void ExceptionOccurredHandler(Exception exception, string lastMessage);

    public class ExceptionProcessor
    {
        private static readonly ExceptionProcessor _instance = new ExceptionProcessor();

        public static ExceptionProcessor Instance
        {
            get { return _instance; }
        }

        public event ExceptionOccurredHandler ExceptionOccurred;

        public void Process(Exception exception)
        {
            ExceptionOccurredHandler handler = ExceptionOccurred;
            if (handler != null)
            {
                handler(exception, exception.Message);
            }
        }
    }
}
