/*
 * Carries the result of one callsign lookup filled by QrzSession.GetRecord: text copied from the
 * XML reply, coordinates parsed to doubles, and a success flag.
 */
namespace LORVIMEX.OnlineLogs.Hamradio.QRZ
{
    public class QrzRecord
    {
        public string Emailaddress { get; set; }
        public string CallSign { get; set; }
        public string fName { get; set; }
        public string lName { get; set; }
        public string addr1 { get; set; }
        public string addr2 { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string grid { get; set; }
        public string cqzone { get; set; }
        public string ituzone { get; set; }
        public string lat { get; set; }
        public string lon { get; set; }
        /// <summary>
        /// Both stay zero unless lat and lon both parsed, and Success is true only in that case.
        /// </summary>
        public double latDbl { get; set; }
        public double lonDbl { get; set; }
        public string qslmngr { get; set; }
        public bool Success { get; set; }
    }
}
