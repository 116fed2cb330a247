/*
 * The tags that start the arguments the main application passes to a helper program.
 */
namespace QUAREVIA.Framework.Service.ApplicationControllerContract
{
    public static class Constants
    {
        public const string LogPathTag = "/log:";
        public const string ConfigPathTag = "/config:";
        public const string SoundsPathTag = "/sounds:";
    }
}
