using System;
using System.Collections.Generic;

namespace LORVIMEX.Adif.HamRadio
{
    /// <summary>
    /// Parses ADI text: an optional header up to &lt;EOH&gt;, then &lt;NAME:length[:type]&gt;value
    /// fields, each record closed by &lt;EOR&gt;. Tag names are case-insensitive; the length is the
    /// number of characters of the value, and anything between fields is ignored.
    /// </summary>
    public class AdifReader
    {
        private readonly string _adifText;

        public AdifReader(string adifText)
        {
            _adifText = adifText ?? "";
        }

        /// <summary>
        /// The complete records of the text; fields after the last &lt;EOR&gt; are dropped.
        /// </summary>
        public List<AdifRow> GetAdifRows()
        {
            var rows = new List<AdifRow>();
            string text = _adifText;
            int pos = 0;
            // A file that does not start with a tag has a header, which ends at <EOH>.
            if (!text.TrimStart().StartsWith("<"))
            {
                int eoh = text.IndexOf("<EOH>", StringComparison.OrdinalIgnoreCase);
                pos = eoh < 0 ? text.Length : eoh + 5;
            }

            var row = new AdifRow();
            while (true)
            {
                int open = text.IndexOf('<', pos);
                if (open < 0)
                {
                    break;
                }
                int close = text.IndexOf('>', open);
                if (close < 0)
                {
                    break;
                }
                string[] spec = text.Substring(open + 1, close - open - 1).Split(':');
                string name = spec[0].Trim().ToUpperInvariant();
                pos = close + 1;

                if (name == "EOR")
                {
                    rows.Add(row);
                    row = new AdifRow();
                }
                else if (name == "EOH")
                {
                    row = new AdifRow();
                }
                else if (spec.Length > 1 && int.TryParse(spec[1].Trim(), out int length))
                {
                    length = Math.Min(length, text.Length - pos);
                    row[name] = text.Substring(pos, length);
                    pos += length;
                }
            }
            return rows;
        }
    }
}
