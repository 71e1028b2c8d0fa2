using System.Collections.Generic;
using System.Linq;
using log4net;
using log4net.Appender;

namespace LORVIMEX.Common.Hamradio
{
    /// <summary>
    /// Tells where log4net writes, from the appenders of its configured repository.
    /// </summary>
    public static class GlobalLogging
    {
        /// <summary>
        /// The file of the file appender with that name, or "" when there is none.
        /// </summary>
        public static string GetLogFileName(string appenderName)
        {
            FileAppender appender = LogManager.GetRepository().GetAppenders().OfType<FileAppender>().FirstOrDefault(a => a.Name == appenderName);
            return appender == null ? "" : appender.File;
        }

        /// <summary>
        /// One line per appender: its name, and for a file appender the file it writes.
        /// </summary>
        public static List<string> GetAllAppenders()
        {
            return LogManager.GetRepository().GetAppenders()
                .Select(a => a is FileAppender file ? a.Name + " : " + file.File : a.Name)
                .ToList();
        }
    }
}
