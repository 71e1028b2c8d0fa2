/*
 * Holds one item to process: three text properties and a WasSent flag field.
 */
using System.Data.SqlClient;

namespace QslCreator.Database
{
    public class ToProcessListItem
    {
        public string ID { get; set; }
        public string REF { get; set; }
        public string INFO { get; set; }
        public bool WasSent;
    }
}
