using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LORVIMEX.Adif.HamRadio
{
    /// <summary>
    /// A CSV log: a header line of ADIF field names, then one QSO a line, values separated by
    /// commas.
    /// </summary>
    public class PI75GACFile
    {
        public List<AdifRow> ReadCsv(string path)
        {
            var rows = new List<AdifRow>();
            string[] lines = File.ReadAllLines(path).Where(l => l.Trim().Length > 0).ToArray();
            if (lines.Length == 0)
            {
                return rows;
            }
            string[] names = lines[0].Split(',').Select(n => n.Trim()).ToArray();
            foreach (string line in lines.Skip(1))
            {
                string[] values = line.Split(',');
                var row = new AdifRow();
                for (int i = 0; i < names.Length && i < values.Length; i++)
                {
                    if (names[i].Length > 0 && values[i].Trim().Length > 0)
                    {
                        row[names[i]] = values[i].Trim();
                    }
                }
                rows.Add(row);
            }
            return rows;
        }
    }
}
