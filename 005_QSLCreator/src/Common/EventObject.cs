/*
 * Groups two nested argument types: LogEventArgs, an EventArgs with two text values, and
 * TaskEventArgs, a plain class with a count held as text and a retry flag.
 */
using System;

namespace QslCreator.Common
{
     public class EventObject
    {
        public EventObject()
        { }

        public class LogEventArgs : EventArgs
        {
            public string Data { get; set; }
            public string EventText { get; set; }

            public LogEventArgs()
            { }

        }

        public class TaskEventArgs
        {
            public string Count { get; set; }
            public bool IsRetry { get; set; }

            public TaskEventArgs()
            { }
        }
    }
}
