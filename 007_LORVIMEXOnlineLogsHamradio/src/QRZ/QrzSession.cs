/*
 * Looks up callsign data from the QRZ XML service over HTTPS. DoLogin, or Login with the
 * constructor's credentials, fetches a session key into XmlSession and sets IsOnline. Every later
 * lookup depends on that key, so login must succeed first. GetQrzEmail, GetQrzFullname and
 * GetQrzQSLInfo call GetRecord only while IsOnline is true, and otherwise return their fallback
 * values. GetRecord and GetQrzSession catch network and parse failures, log them, and return a
 * null row or an unsuccessful record instead of throwing.
 */
using log4net;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;

namespace LORVIMEX.OnlineLogs.Hamradio.QRZ
{
    public class QrzSession
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Recomputed by each DoLogin call; it is true only when XmlSession holds a non-empty key.
        /// </summary>
        public bool IsOnline = false;
        /// <summary>
        /// GetRecord builds lookup URLs from this static value, while DoLogin uses the instance
        /// field Dburl; both hold the same address.
        /// </summary>
        private static string QrzBaseUrl = "https://xmldata.qrz.com/xml/current/";
        public const string Noaf = "No Address Found";

        private string Dburl = "https://xmldata.qrz.com/xml/current/";
        private string Username = "";
        private string Password = "";
        /// <summary>
        /// Session key from the last login reply. It stays empty until a Key column is received,
        /// and lookups send it as the s parameter.
        /// </summary>
        public string XmlSession = "";

        public QrzSession(string username, string password)
        {
            this.Username = username;
            this.Password = password;
        }
        /// <summary>
        /// Leaves both credentials empty, so Login would then send empty values; DoLogin takes them
        /// directly.
        /// </summary>
        public QrzSession()
        {
        }

        public string GetQrzEmail(string call)
        {
            string email = "";
            // Only this lookup strips slash-separated parts before querying.
            string cc = CleanCallSign2(call);
            if (this.IsOnline)
            {
                QrzRecord qr = new QrzRecord();
                qr = this.GetRecord(this.XmlSession, cc);
                // Emailaddress is null only when no Callsign row came back or the request failed.
                // A row without an email column yields an empty string, which also ends in Noaf.
                if (qr.Emailaddress != null)
                {
                    // A 40-character address is cut to its first 31 characters; shorter ones are
                    // kept whole.
                    email = WithMaxLength(qr.Emailaddress, 31);
                }
            }
            if (email.Equals(""))
            {
                email = Noaf;
            }
            return email;
        }

        private string WithMaxLength(string value, int maxLength)
        {
            if (value == null)
            {
                return null;
            }

            return value.Substring(0, Math.Min(value.Length, maxLength));
        }


        /// <summary>
        /// Splits at '/' and returns the first of the longest parts. "EA8/DL1ABC/P" gives "EA8",
        /// "DL1ABC" and "P", and returns "DL1ABC". With a tie such as "AB/CD", "AB" wins. Input
        /// without '/' comes back unchanged.
        /// </summary>
        public string CleanCallSign2(string DirtyCall)
        {
            string[] parts = DirtyCall.Split('/');
            return parts.Where(s => s.Length == parts.Max(m => m.Length)).First();
        }

        public string GetQrzFullname(string callsign)
        {
            string fullName = "";
            if (this.IsOnline)
            {
                QrzRecord qr = new QrzRecord();
                // The callsign is sent as given, and a non-null Emailaddress is taken as the sign
                // that a Callsign row was found. Only the first name is returned; "unknown" is
                // returned when it is empty or nothing was found.
                qr = this.GetRecord(this.XmlSession, callsign);
                if (qr.Emailaddress != null)
                {
                    fullName = qr.fName;
                }
            }
            if (fullName.Equals(""))
            {
                fullName = "unknown";
            }
            return fullName;
        }

        public void Login()
        {
            this.DoLogin(this.Username, this.Password);
        }

        /// <summary>
        /// Sends the URL-encoded credentials, takes the Key column of the returned Session row, and
        /// derives IsOnline from it. When no row comes back, the previous XmlSession is kept, so an
        /// earlier key can keep IsOnline true.
        /// </summary>
        public bool DoLogin(string id, string pw)
        {
            // Each credential is URL-encoded, so characters such as ';', '&' or '+' stay part of it.
            string newurl = this.Dburl + "?username=" + Uri.EscapeDataString(id) + ";password=" + Uri.EscapeDataString(pw);
            DataRow belowr = this.GetQrzSession(newurl);

            if (belowr != null)
            {
                this.XmlSession = this.QRZField(belowr, "Key");
            }
            this.IsOnline = this.XmlSession.Length > 0;
            return this.IsOnline;
        }

        public string GetLoginSession()
        {
            return this.XmlSession;
        }

        /// <summary>
        /// Downloads the login reply and lets ReadXml infer tables from it. A Session row is
        /// returned only when a QRZDatabase table exists. An empty QRZDatabase table or a missing
        /// Session table throws, and the catch block turns that into a logged null.
        /// </summary>
        public DataRow GetQrzSession(string url)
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

                if (data.Tables.Contains("QRZDatabase"))
                {
                    _ = data.Tables["QRZDatabase"].Rows[0];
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

        public QrzRecord GetRecord(string xmlSession, string cs)
        {
            DataSet data = new DataSet("QData");
            data.Clear();

            using WebClient client = new WebClient();
            string urlBase = QrzBaseUrl;
            string url = urlBase + "?s=" + xmlSession + ";callsign=" + cs;
            QrzRecord record = new QrzRecord();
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
                        record.Emailaddress = this.QRZField(r, "email");
                        record.CallSign = this.QRZField(r, "call");
                        record.Country = this.QRZField(r, "country");
                        record.State = this.QRZField(r, "state");
                        record.Zip = this.QRZField(r, "zip");
                        record.addr1 = this.QRZField(r, "addr1");
                        record.addr2 = this.QRZField(r, "addr2");
                        record.cqzone = this.QRZField(r, "cqzone");
                        record.fName = this.QRZField(r, "fname");
                        record.grid = this.QRZField(r, "grid");
                        record.ituzone = this.QRZField(r, "ituzone");
                        record.lName = this.QRZField(r, "name");
                        record.lat = this.QRZField(r, "lat");
                        record.lon = this.QRZField(r, "lon");
                        record.qslmngr = this.QRZField(r, "qslmgr");
                        // An empty lat means the reply had no lat column. Otherwise lat "52.5" and
                        // lon "13.4" parse to 52.5 and 13.4 with Success true. An unparsable or
                        // empty lon throws, and the catch resets both doubles to 0, so a
                        // half-parsed pair never remains.
                        if (!record.lat.Equals(""))
                        {
                            try
                            {
                                record.latDbl = Double.Parse(record.lat, System.Globalization.CultureInfo.InvariantCulture);
                                record.lonDbl = Double.Parse(record.lon, System.Globalization.CultureInfo.InvariantCulture);
                                record.Success = true;

                            }
                            catch (Exception e)
                            {
                                log.Error(e.Message);
                                log.Error(e.StackTrace);
                                record.latDbl = 0;
                                record.lonDbl = 0;
                                record.Success = false;
                            }
                        }
                        else
                        {
                            log.Error("Check if you have a PAID QRZ Subscription, Free QRZ Account will not return all info");
                            record.Success = false;
                        }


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

        /// <summary>
        /// Returns an empty string when the column is absent, so callers compare with "" rather
        /// than checking for null. A DBNull value also converts to an empty string.
        /// </summary>
        public string QRZField(DataRow row, string f)
        {
            if (!row.Table.Columns.Contains(f))
            {
                return "";
            }
            return row[f].ToString();
        }

        /// <summary>
        /// Returns the QSL manager text as sent, except that "NONE" becomes an empty string.
        /// Offline sessions and failed lookups also give an empty string.
        /// </summary>
        public string GetQrzQSLInfo(string callsign)
        {
            string qslinfo = "";
            if (this.IsOnline)
            {
                QrzRecord qr = new QrzRecord();
                qr = this.GetRecord(this.XmlSession, callsign);
                if (qr.qslmngr != null)
                {
                    qslinfo = qr.qslmngr;
                }
            }
            if (qslinfo.Equals("NONE"))
            {
                qslinfo = "";
            }
            return qslinfo;
        }

    }
}
