/*
 * Raises an event through a handler that may be null, which means nobody subscribed.
 */
using System;

namespace QUAREVIA.Framework.Core.Utility
{
    public static class EventsHelper
    {
        public static void InvokeEventHandler(EventHandler handler, object sender, EventArgs e)
        {
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
