/*
 * Holds the program's settings as plain properties with no logic. They cover the SMTP account and
 * sending options, base and output image folders, card text and layout switches, mail templates,
 * callsign lookup accounts, database and logging choices, throttling and debug switches. Email and
 * eQSLImage read their settings from an instance of it.
 */
using System;
using System.Data.SQLite;

using log4net;
using log4net.Config;

using MySql.Data.MySqlClient;

using LORVIMEX.Common.Hamradio;
using LORVIMEX.NetworkLib.Hamradio;

using QslCreator.Common;

namespace QSLCreator
{
    public class ConfigQslCreator
    {
        public string SMTPMailHost { get; set; }
        /// <summary>
        /// Kept as a string; Email turns it into a number with int.Parse, so it must hold digits
        /// only.
        /// </summary>
        public string SMTPMailPort { get; set; }
        public string SMTPUser { get; set; }
        public string SMTPPw { get; set; }
        public bool SMTPSSL { get; set; }
        public string SMTPEmailFrom { get; set; }
        public bool SendBcc { get; set; }
        /// <summary>
        /// Read only when SendBcc is true.
        /// </summary>
        public string SMTPEmailBCC { get; set; }
        public string SMTPSystem { get; set; }
        public bool IgnoreSSLCertificateMismatch { get; set; }
        public string AccessDBPath { get; set; }
        /// <summary>
        /// Joined to file names by plain string concatenation, so the value needs its trailing path
        /// separator; the same holds for BaseImageFilePathCreated.
        /// </summary>
        public string BaseImageFilePath { get; set; }
        public string BaseImageFilePathCreated { get; set; }
        public string ImageFileName { get; set; }
        public string ImageQSLMSG { get; set; }
        public TextColor QslCardTextColor { get; set; }
        /// <summary>
        /// Template text whose tags, such as &lt;OM&gt;, &lt;MODE&gt; or &lt;FREQ&gt;, Email
        /// replaces for each QSO; MailSubjectTemplate works the same way.
        /// </summary>
        public string MailBodyTemplate { get; set; }
        public string MailSubjectTemplate { get; set; }
        public bool QslCardDisplayFreq { get; set; }
        public bool QslCarddDisplayBand { get; set; }
        public bool QslCardDisplayRST { get; set; }
        public bool QslCardDisplayRCV { get; set; }
        public bool QslCardDisplaySubMode { get; set; }
        public bool QslCardDisplayRX { get; set; }
        public string QRZ_LOOKUP_ID { get; set; }
        public string QRZ_LOOKUP_PW { get; set; }
        public bool QRZ_LOOKUP_ENABLED { get; set; }
        public string QRZCQ_LOOKUP_ID { get; set; }
        public string QRZCQ_LOOKUP_PW { get; set; }
        public bool QRZCQ_LOOKUP_ENABLED { get; set; }

        public bool SMTPThrottle { get; set; }
        /// <summary>
        /// Seconds; multiplied by 1000 before Thread.Sleep.
        /// </summary>
        public int SMTPThrottleWaitTimeInSec { get; set; }
        /// <summary>
        /// Compared with &gt;= against the caller's counter, so 0 makes every call wait once
        /// throttling is on.
        /// </summary>
        public int SMTPThrottleWaitTimeEveryXEmails { get; set; }

        public string LoggingSystem { get; set; }

        public bool UseAccessDB { get; set; }
        /// <summary>
        /// MariaDB/MySql
        /// </summary>
        public string MariaDatabaseName { get; set; }
        /// <summary>
        /// MariaDB/MySql
        /// </summary>
        public string MariaDatabaseUser { get; set; }
        /// <summary>
        /// MariaDB/MySql
        /// </summary>
        public string MariaDatabasePassword { get; set; }
        /// <summary>
        /// MariaDB/MySql
        /// </summary>
        public string MariaDatabaseIPAddress { get; set; }
        /// <summary>
        /// MariaDB/MySql
        /// </summary>
        public string MariaDatabasePort { get; set; }

        public string SQLiteDBPath { get; set; }

        public string UDPPort { get; set; }
        public bool DebugMode { get; set; }
        /// <summary>
        /// When true, mails go to SMTPEmailFrom instead of the contacted station.
        /// </summary>
        public bool DebugEmails { get; set; }
        public string IgNoreCallSigns { get; set; }
        public string OptOutCallSignsList { get; set; }
        public int ImageDPI { get; set; }
        public string AdifSource { get; set; }
        public string AdifTarget { get; set; }
        public bool AutoSaveConfig { get; set; }
        public string AutoSaveConfigPath { get; set; }

        public bool UseV5StyleDB { get; set; }
        public string LOG4OM_SQLiteDBPath { get; set; }
        public DateTime FromDateDefault { get; set; }
    }
}
