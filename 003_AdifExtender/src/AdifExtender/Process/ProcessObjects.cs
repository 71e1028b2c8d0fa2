/*
 * Holds LogEventArgs, the event data ProcessAdif.SendUpdate passes to OnMessageReceived
 * subscribers.
 */
using System;

namespace AdifExtender.Process
{
    public class ProcessObjects
    {
        public class LogEventArgs : EventArgs
        {
            public string Data { get; set; }
            public string EventText { get; set; }
        }
    }
}
