using System.Collections.Generic;
using System.Text;

namespace LORVIMEX.Adif.HamRadio
{
    public static class AdifHelper
    {
        /// <summary>
        /// The ADI text of the rows: a header, then every field of each row and &lt;EOR&gt;.
        /// </summary>
        public static string ExportAsADIF(List<AdifRow> rows)
        {
            var sb = new StringBuilder();
            sb.Append("ADIF export of the Hamradio tool suite\r\n");
            AppendField(sb, "ADIF_VER", "3.1.0");
            AppendField(sb, "PROGRAMID", "LORVIMEX.Adif.HamRadio");
            sb.Append("<EOH>\r\n");
            foreach (AdifRow row in rows)
            {
                foreach (var field in row.Fields)
                {
                    AppendField(sb, field.Key, field.Value);
                }
                sb.Append("<EOR>\r\n");
            }
            return sb.ToString();
        }

        private static void AppendField(StringBuilder sb, string name, string value)
        {
            sb.Append('<').Append(name).Append(':').Append(value.Length).Append('>').Append(value).Append(' ');
        }

        /// <summary>
        /// The call a card is sent from: the station call used on the air, else the operator,
        /// else the owner of the station, else the configured lookup id; the first that is not
        /// empty wins.
        /// </summary>
        public static string SelectSenderCallSign(string stationCallSign, string operatorCallSign, string ownerCallSign, string lookupId)
        {
            foreach (string call in new[] { stationCallSign, operatorCallSign, ownerCallSign, lookupId })
            {
                if (!string.IsNullOrWhiteSpace(call))
                {
                    return call.Trim();
                }
            }
            return "";
        }
    }
}
