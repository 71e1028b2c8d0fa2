using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using LORVIMEX.Adif.HamRadio;
using LORVIMEX.Common.Hamradio;
using LORVIMEX.OnlineLogs.Hamradio.QRZ;
using QSLCreator;
using QSLCreator.Common;
using QSLCreator.Graphics;
using QslCreator.Configuration;
using static QslCreator.Common.EventObject;

namespace QslCreator.Adif
{
    /// <summary>
    /// One ADIF run: the source and export paths and the analysed rows with their selection.
    /// </summary>
    public class ProcessObject
    {
        public string SourcePath { get; set; }
        public string TargetPath { get; set; }
        public List<AdifRowModel> AdifRowsContainers { get; set; }
    }

    /// <summary>
    /// The ADIF mode's steps: analyse the source, fill it from QRZ, create (and mail) the cards
    /// of the selected rows and write the export. Each step reports through OnMessageReceived;
    /// the EventText tells AdifControls what to refresh.
    /// </summary>
    public class ProcessAdif
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ConfigQslCreator _config = ConfigFunctions.GetConfig(true);
        private LogEventArgs _agr;

        public event EventHandler OnMessageReceived;

        /// <summary>
        /// Analyze: reads the source into AdifRowsContainers. Rows not yet marked as sent start
        /// selected.
        /// </summary>
        public void DoProcess(ProcessObject toProcessConfig)
        {
            SendUpdate("Start Analyze", "UPDATE");
            if (!File.Exists(toProcessConfig.SourcePath))
            {
                SendUpdate("Source file NOT found " + toProcessConfig.SourcePath, "ERROR");
                return;
            }
            List<AdifRow> rows = new AdifReader(File.ReadAllText(toProcessConfig.SourcePath)).GetAdifRows();
            if (toProcessConfig.AdifRowsContainers == null)
            {
                toProcessConfig.AdifRowsContainers = new List<AdifRowModel>();
            }
            toProcessConfig.AdifRowsContainers.Clear();
            foreach (AdifRow row in rows)
            {
                toProcessConfig.AdifRowsContainers.Add(new AdifRowModel
                {
                    row = row,
                    Selected = row.QSL_SENT != "Y",
                    QsoDateTime = ParseQsoDateTime(row.QSO_DATE, row.TIME_ON),
                    Freqency = ParseFrequency(row.FREQ),
                    Freqency_rx = ParseFrequency(row.FREQ_RX)
                });
            }
            SendUpdate(rows.Count + " Records found", "PROCESSED");
        }

        /// <summary>
        /// Process: looks up every row without an e-mail address on QRZ and fills the address,
        /// and the name where the row has none.
        /// </summary>
        public void ExtentWithQrzData(ProcessObject toProcessConfig)
        {
            var qrzAccess = new QrzSession(_config.QRZ_LOOKUP_ID, _config.QRZ_LOOKUP_PW);
            qrzAccess.Login();
            if (!qrzAccess.IsOnline)
            {
                SendUpdate("Can not establish QRZ Session, please check settings", "ERROR");
                return;
            }
            foreach (AdifRowModel model in toProcessConfig.AdifRowsContainers.Where(m => string.IsNullOrEmpty(m.row.EMAIL)))
            {
                string email = qrzAccess.GetQrzEmail(model.row.CALL);
                if (email.Equals(QrzSession.Noaf))
                {
                    SendUpdate("No address found for " + model.row.CALL, "UPDATE");
                    continue;
                }
                model.row.EMAIL = email;
                if (string.IsNullOrEmpty(model.row.NAME))
                {
                    model.row.NAME = qrzAccess.GetQrzFullname(model.row.CALL);
                }
                SendUpdate("Found " + email + " for " + model.row.CALL, "UPDATE");
            }
            SendUpdate("QRZ lookup done", "UPDATED");
        }

        /// <summary>
        /// Create QSLs: a card for each selected row; with useSmtp the card is e-mailed instead
        /// (opt-out and ignore list honoured, throttled). Rows done are marked as sent and
        /// deselected.
        /// </summary>
        public void CreateQsls(ProcessObject toProcessConfig, bool useSmtp)
        {
            var email = new Email();
            var image = new eQSLImage();
            int cnt = 0;
            foreach (AdifRowModel model in toProcessConfig.AdifRowsContainers.Where(m => m.Selected))
            {
                QslCardObject card = ToCard(model);
                bool done;
                if (useSmtp)
                {
                    if (string.IsNullOrEmpty(card.EmailAddressTo))
                    {
                        SendUpdate("No e-mail address for " + card.CallSignTo, "ERROR");
                        continue;
                    }
                    if (OptOut.MustSkip(card.CallSignTo, _config))
                    {
                        SendUpdate("Skipped (OPTOUT) " + card.CallSignTo, "UPDATE");
                        continue;
                    }
                    cnt = email.DelayIfNeeded(cnt);
                    done = email.SendEmail(card);
                    cnt++;
                }
                else
                {
                    done = image.Create_eQSL(card) != "";
                }

                if (!done)
                {
                    SendUpdate("QSL for " + card.CallSignTo + " Failed", "ERROR");
                    continue;
                }
                model.row.QSL_SENT = "Y";
                model.row.QSL_SENT_VIA = "E";
                model.row.QSLSDATE = DateTime.UtcNow.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                model.Selected = false;
                SendUpdate((useSmtp ? "QSL sent to " : "QSL created for ") + card.CallSignTo, "QSL DONE");
            }
            SendUpdate("QSL's Done", "SENT");
        }

        /// <summary>
        /// Writes every row, with its marks, to TargetPath.
        /// </summary>
        public void WriteAdifExport(ProcessObject toProcessConfig)
        {
            string adifData = AdifHelper.ExportAsADIF(toProcessConfig.AdifRowsContainers.Select(m => m.row).ToList());
            if (AdifWriter.CreateAdifFile(adifData, toProcessConfig.TargetPath))
            {
                SendUpdate("Export written to " + toProcessConfig.TargetPath, "UPDATE");
            }
            else
            {
                SendUpdate("Error writing to file " + toProcessConfig.TargetPath, "ERROR");
            }
        }

        private QslCardObject ToCard(AdifRowModel model)
        {
            AdifRow row = model.row;
            return new QslCardObject
            {
                CallSignTo = row.CALL,
                CallSignFrom = AdifHelper.SelectSenderCallSign(row.STATION_CALLSIGN, row.OPERATOR, row.OWNER_CALLSIGN, _config.QRZ_LOOKUP_ID),
                DateQso = model.QsoDateTime,
                ReceiveReport = row.RST_RCVD,
                SendReport = row.RST_SENT,
                Band = row.BAND,
                Band_rx = row.BAND_RX,
                Freq = model.Freqency,
                Freq_rx = model.Freqency_rx,
                Mode = row.MODE,
                SubMode = row.SUBMODE ?? "",
                Prop_mode = row.PROP_MODE ?? "",
                Sat_Name = row.SAT_NAME ?? "",
                EmailAddressTo = row.EMAIL
            };
        }

        /// <summary>
        /// QSO_DATE YYYYMMDD with TIME_ON HHMM or HHMMSS, in UTC; DateTime.MinValue when missing.
        /// </summary>
        private static DateTime ParseQsoDateTime(string date, string time)
        {
            string value = (date ?? "") + (time ?? "").PadRight(6, '0').Substring(0, 6);
            DateTime.TryParseExact(value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime result);
            return result;
        }

        private static float ParseFrequency(string freq)
        {
            float.TryParse(freq, NumberStyles.Float, CultureInfo.InvariantCulture, out float result);
            return result;
        }

        private void SendUpdate(string data, string eventText)
        {
            if (eventText.Equals("ERROR"))
            {
                log.Error(data);
            }
            _agr = new LogEventArgs
            {
                Data = data,
                EventText = eventText
            };
            OnMessageReceived?.Invoke(this, _agr);
        }
    }
}
