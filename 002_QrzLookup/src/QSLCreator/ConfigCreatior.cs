/*
 * Holds settings for mail sending, lookup accounts, databases and logging as plain properties,
 * with no defaults or checks of its own, plus a status type that gathers validation messages, each
 * marked as an error or not.
 */
using System.Collections.Generic;

namespace QSLCreator
{
    public class ConfigQslCreator
    {
        public string SMTPMailHost { get; set; }

        /// <summary>
        /// Kept as text, as are both other ports below; nothing here checks that it is a number.
        /// </summary>
        public string SMTPMailPort { get; set; }

        public string SMTPUser { get; set; }

        public string SMTPPw { get; set; }

        public bool SMTPSSL { get; set; }

        public string SMTPEmailFrom { get; set; }

        public bool SendBcc { get; set; }

        public string SMTPEmailBCC { get; set; }

        public string AccessDBPath { get; set; }

        public string BaseImageFilePath { get; set; }

        public string BaseImageFilePathCreated { get; set; }

        public string ImageFileName { get; set; }


        public string MailBodyTemplate { get; set; }

        public string MailSubjectTemplate { get; set; }

        public string QRZ_LOOKUP_ID { get; set; }

        public string QRZ_LOOKUP_PW { get; set; }

        public bool QRZ_LOOKUP_ENABLED { get; set; }

        public string QRZCQ_LOOKUP_ID { get; set; }

        public string QRZCQ_LOOKUP_PW { get; set; }

        public bool QRZCQ_LOOKUP_ENABLED { get; set; }

        /// <summary>
        /// No unit is fixed here; the value is stored exactly as set.
        /// </summary>
        public int LookUpThrottling { get; set; }

        public int EmailThrottling { get; set; }

        public string LoggingSystem { get; set; }

        public bool UseAccessDB { get; set; }

        public string MariaDatabaseName { get; set; }

        public string MariaDatabaseUser { get; set; }

        public string MariaDatabasePassword { get; set; }

        public string MariaDatabaseIPAddress { get; set; }

        public string MariaDatabasePort { get; set; }

        public string SQLiteDBPath { get; set; }

        public string UDPPort { get; set; }

        public bool DebugMode { get; set; }
    }

    public class ConfigStatus
    {
        public bool isValid { get; set; }

        /// <summary>
        /// Starts out null; a caller must assign a list before adding messages.
        /// </summary>
        public List<ConfigStatusMessage> msgs { get; set; }

    }

    public class ConfigStatusMessage
    {
        public string msg;
        /// <summary>
        /// True marks the message as an error, false as information.
        /// </summary>
        public bool err;

        public ConfigStatusMessage(string Msg, bool Error)
        {
            msg = Msg;
            err = Error;
        }
    }
}
