using System;

namespace LORVIMEX.Common.Hamradio
{
    /// <summary>
    /// The data of one contact that a QSL card and its e-mail show.
    /// </summary>
    public class QslCardObject
    {
        public string CallSignTo { get; set; }
        public string CallSignFrom { get; set; }
        public DateTime DateQso { get; set; }
        public string ReceiveReport { get; set; }
        public string SendReport { get; set; }
        public string Band { get; set; }
        public string Band_rx { get; set; }
        /// <summary>
        /// MHz
        /// </summary>
        public float Freq { get; set; }
        public float Freq_rx { get; set; }
        public string Mode { get; set; }
        public string SubMode { get; set; }
        /// <summary>
        /// "" for a contact without propagation mode or satellite: the card and the mail
        /// compare both, and not every logbook has them.
        /// </summary>
        public string Prop_mode { get; set; } = "";
        public string Sat_Name { get; set; } = "";
        public string EmailAddressTo { get; set; }
    }
}
