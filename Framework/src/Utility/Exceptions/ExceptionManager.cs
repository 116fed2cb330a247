/*
 * Routes exceptions of background tasks that nobody observed to the ExceptionProcessor, so
 * that they reach the application's handler like any other unhandled exception.
 */
using System.Threading.Tasks;

namespace QUAREVIA.Framework.Core.Utility.Exceptions
{
    public static class ExceptionManager
    {
        public static void Init()
        {
            TaskScheduler.UnobservedTaskException += (sender, e) =>
            {
                e.SetObserved();
                ExceptionProcessor.Instance.Process(e.Exception);
            };
        }
    }
}
