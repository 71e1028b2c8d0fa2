/*
 * Appends plain text lines to a dated log file in the user's application data folder. The
 * constructor reads the decrypted configuration, logs its own name through log4net in debug mode,
 * and fixes the path once, so an instance keeps writing to the file of the day it was created,
 * even after midnight.
 */
using log4net;
using QSLCreator;
using System;
using System.IO;
using System.Reflection;

namespace QslCreator.Common
{
    public class QslLogging
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ConfigQslCreator _config;
        private string CurrentFilePath;

        public QslLogging()
        {
            _config = Configuration.ConfigFunctions.GetConfig(true);
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            CurrentFilePath = GetOrCreateFilePath();
        }

        private string GetOrCreateFilePath()
        {
            string dateYYYYMMdd = DateTime.Now.ToString("yyyy-MM-dd");
            string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QslCreator");
            Directory.CreateDirectory(filePath);
            // The name is QSLLOG_ followed by the date as yyyy-MM-dd and ".log", placed in the
            // user's QslCreator folder beside QslCreator.log.
            string fullPath = Path.Combine(filePath, @"QSLLOG_" + dateYYYYMMdd + ".log");

            return fullPath;
        }

        public void LogQsl(string logData)
        {

            // File.AppendText creates the file if it is missing, and the using block closes it
            // after each line, so nothing stays open between calls.
            using (StreamWriter sw = File.AppendText(CurrentFilePath))
            {
                sw.WriteLine(logData);
            }
        }
    }
}
