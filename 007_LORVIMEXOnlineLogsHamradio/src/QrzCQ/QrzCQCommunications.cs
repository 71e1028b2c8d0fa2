/*
 * Logs in to the QRZCQ XML service and looks up e-mail addresses there. DoLogin stores the Key
 * from the Session row returned by the static GetQrzCqSession in the private XmlSession, and sets
 * IsOnline. GetQrzCqEmail queries through the static GetQrzCqRecord only while IsOnline is true.
 * Failures inside the two request methods are logged and end as a null row or an unsuccessful
 * record.
 */
using log4net;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Reflection;

namespace LORVIMEX.OnlineLogs.Hamradio.QrzCQ
{
    public class QrzCQCommunications
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Public, static and writable: one value serves login and lookups for every instance, so
        /// changing it redirects all of them.
        /// </summary>
        public static string QrzCQBaseUrl = "https://qrzcq.com/xml";
        public bool IsOnline = false;
        private const string Noaf = "No Address Found";
        private string Username = "";
        private string Password = "";
        private string XmlSession = "";

        public QrzCQCommunications(string username, string password)
        {
            this.Username = username;
            this.Password = password;
        }

        public void Login()
        {
            this.DoLogin(this.Username, this.Password);
        }

        /// <summary>
        /// If no Session row comes back, the previous key stays and IsOnline is recomputed from it.
        /// </summary>
        public bool DoLogin(string id, string pw)
        {
            // Each credential is URL-encoded, so characters such as ';', '&' or '#' stay part of it.
            DataRow belowr = QrzCQCommunications.GetQrzCqSession(QrzCQCommunications.QrzCQBaseUrl + "?username=" + Uri.EscapeDataString(id) + ";password=" + Uri.EscapeDataString(pw));

            if (belowr != null)
            {
                this.XmlSession = QrzCQCommunications.QRZField(belowr, "Key");
            }
            this.IsOnline = this.XmlSession.Length > 0;
            return this.IsOnline;
        }

        /// <summary>
        /// Returns the first Session row when the reply has a QRZCQDatabase table. An empty table
        /// or a missing Session table throws inside the try, so the result is a logged null.
        /// </summary>
        public static DataRow GetQrzCqSession(string url)
        {
            DataSet data = new DataSet("QData");
            data.Clear();
            using WebClient client = new WebClient();
            DataRow xr = null;

            try
            {
                using Stream strm = client.OpenRead(url);
                data.ReadXml(strm, XmlReadMode.InferSchema);
                if (strm != null) strm.Close();

                if (data.Tables.Contains("QRZCQDatabase"))
                {
                    _ = data.Tables["QRZCQDatabase"].Rows[0];
                    xr = data.Tables["Session"].Rows[0];
                }
            }
            catch (Exception e)
            {
                log.Error(e.Message);
                log.Error(e.StackTrace);
                return xr;
            }
            return xr;
        }

        /// <summary>
        /// Unlike the QRZ version, the callsign is neither stripped of '/' parts nor shortened.
        /// Noaf comes back when offline, when no Callsign row exists, or when the row has an empty
        /// or absent email.
        /// </summary>
        public string GetQrzCqEmail(string callsign)
        {
            string email = "";
            if (this.IsOnline)
            {
                QrzCQCommunications.QrzCqRecord qr = new QrzCQCommunications.QrzCqRecord();
                qr = QrzCQCommunications.GetQrzCqRecord(this.XmlSession, callsign);
                if (qr.Emailaddress != null)
                {
                    email = qr.Emailaddress;
                }
            }
            if (email.Equals(""))
            {
                email = Noaf;
            }
            return email;
        }

        /// <summary>
        /// Success becomes true as soon as a Callsign row exists, even when the row lacks an email
        /// column and Emailaddress is therefore empty. Without such a row, Emailaddress stays null
        /// and Success stays false.
        /// </summary>
        public static QrzCQCommunications.QrzCqRecord GetQrzCqRecord(string xmlSession, string cs)
        {
            DataSet data = new DataSet("QData");
            data.Clear();
            using WebClient client = new WebClient();
            string url = QrzCQCommunications.QrzCQBaseUrl + "?s=" + xmlSession + ";callsign=" + cs;
            QrzCQCommunications.QrzCqRecord record = new QrzCQCommunications.QrzCqRecord();
            try
            {
                using Stream strm = client.OpenRead(url);
                data.ReadXml(strm, XmlReadMode.InferSchema);
                if (strm != null) strm.Close();

                if (data.Tables.Contains("Callsign"))
                {
                    DataTable dt = data.Tables["Callsign"];
                    if (dt.Rows.Count > 0)
                    {
                        DataRow r = dt.Rows[0];
                        record.Emailaddress = QrzCQCommunications.QRZField(r, "email");
                        record.Success = true;
                    }
                }
            }
            catch (Exception e)
            {
                log.Error(e.Message);
                log.Error(e.StackTrace);
                record.Success = false;
            }
            return record;
        }

        private static string QRZField(DataRow row, string f)
        {
            if (!row.Table.Columns.Contains(f))
            {
                return "";
            }
            return row[f].ToString();
        }

        /// <summary>
        /// Lookup result of GetQrzCqRecord, holding only the address and the success flag.
        /// </summary>
        public class QrzCqRecord
        {
            public string Emailaddress { get; set; }
            public bool Success { get; set; }
        }
    }
}
