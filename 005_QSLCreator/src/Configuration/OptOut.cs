/*
 * Decides whether a callsign must be skipped, using the configured opt-out and ignore lists. It
 * also forms request addresses for a web service that opts a callsign out and returns an online
 * opt-out list. Fetching that list turns any failure into null.
 */
using log4net;
using LORVIMEX.NetworkLib.Hamradio.ApiHelper;
using QSLCreator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QslCreator.Configuration
{
    internal class OptOut
    {
        public static string getEmailLink(string callsign)
        {
            return "http://hamtools.example/hamtools/optout/optouteqsl.php?key=YOUR_API_KEY&callsign=" + callsign;
        }

        public static List<OptOutObject> getOnlineIgnoreList(string encryptedUC)
        {
            string path = "http://hamtools.example/hamtools/optout/getoptout.php?key=YOUR_API_KEY&euc=" + encryptedUC;
            try
            {
                return ApiWebRequestHelper.GetJsonRequest<List<OptOutObject>>(path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool MustSkip(string callsign, ConfigQslCreator _config)
        {
            bool retVal = false;
            string msg = "";
            // The two lists are joined with no separator, so "A,B" and "C" make "A,BC"; the first
            // list needs a trailing comma to keep its last entry apart.
            msg = _config.OptOutCallSignsList + _config.IgNoreCallSigns;
            if (string.IsNullOrEmpty(msg))
            {
                return retVal;
            }

            // checkPrefix holds the last character and checkPostfix the first. One trailing and
            // one leading comma are cut, so ",A,B," becomes "A,B", and a lone "," becomes empty,
            // which matches no non-empty callsign.
            string checkPrefix = msg.Substring(msg.Length - 1, 1);
            string checkPostfix = msg.Substring(0, 1);
            if (checkPrefix.Equals(","))
            {
                msg = msg.Substring(0, msg.Length - 1);
            }

            if (checkPostfix.Equals(",") && msg.Length > 0)
            {
                msg = msg.Substring(1, msg.Length - 1);
            }

            // An entry matches when, without its surrounding spaces, it is the upper-cased
            // callsign, so an entry "DL1ABC" does not skip "DL1AB".
            string callsignCompare = msg.Split(',').ToList<string>().Where<string>((x) => x.Trim().Equals(callsign.ToUpper())).FirstOrDefault<string>();
            if (callsignCompare != null)
            {
                retVal = true;
            }

            return retVal;
        }

        public class OptOutObject
        {
            public string COL_CALLSIGN { get; set; }
        }
    }
}
