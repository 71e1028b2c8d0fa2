using System.Collections.Generic;
using System.IO;
using System.Linq;
using LORVIMEX.Adif.HamRadio;
using MimeKit;
using QslCreator.Adif;
using Xunit;
using static QslCreator.Common.EventObject;

namespace Hamradio.Tests
{
    /// <summary>
    /// 005 QslCreator's ADIF mode: AdifControls' Analyze, Process, Select, Create QSLs and the
    /// export, through ProcessAdif on one ProcessObject, as toProcessConfig holds it
    /// (the control itself cannot load without WPF).
    /// </summary>
    public class AdifModeTests
    {
        private const string Log =
            "<ADIF_VER:5>3.1.0 <EOH>\n" +
            "<CALL:4>W1AW <QSO_DATE:8>20261102 <TIME_ON:4>1830 <BAND:3>20m <FREQ:6>14.074 <MODE:3>FT8 <RST_SENT:3>-10 <RST_RCVD:3>-12 <STATION_CALLSIGN:7>DL1TEST <EMAIL:16>w1aw@example.org <EOR>\n" +
            "<CALL:5>G4XYZ <QSO_DATE:8>20261103 <TIME_ON:6>190000 <BAND:3>40m <FREQ:5>7.074 <MODE:3>FT8 <RST_SENT:3>-05 <RST_RCVD:3>-08 <OPERATOR:7>DL1TEST <EOR>\n" +
            "<CALL:6>DL1ABC <QSO_DATE:8>20261105 <TIME_ON:4>2045 <BAND:3>80m <FREQ:5>3.573 <MODE:3>FT8 <RST_SENT:3>-15 <RST_RCVD:3>-11 <EOR>\n" +
            "<CALL:6>ZZ9ZZZ <QSO_DATE:8>20261107 <TIME_ON:4>1200 <BAND:3>10m <FREQ:6>28.074 <MODE:3>FT8 <QSL_SENT:1>Y <EOR>\n";

        private readonly List<LogEventArgs> events = new List<LogEventArgs>();
        private ProcessObject toProcessConfig;

        private ProcessAdif Process()
        {
            var process = new ProcessAdif();
            process.OnMessageReceived += (s, e) => events.Add((LogEventArgs)e);
            return process;
        }

        /// <summary>
        /// What AnalyzeAdifBtn_Click does, on a made log.
        /// </summary>
        private string Analyze()
        {
            string folder = StandIns.NewTempFolder();
            string source = Path.Combine(folder, "log.adi");
            File.WriteAllText(source, Log);
            toProcessConfig = new ProcessObject { SourcePath = source, TargetPath = Path.Combine(folder, "export.adi"), AdifRowsContainers = new List<AdifRowModel>() };
            Process().DoProcess(toProcessConfig);
            return folder;
        }

        private List<AdifRowModel> Rows => toProcessConfig.AdifRowsContainers;

        [Fact]
        public void AnalyzeReadsEveryQsoWithItsTimeAndFrequency()
        {
            QslCreatorSetup.Store("ADIF");
            Analyze();
            Assert.Equal("PROCESSED", events.Last().EventText);
            Assert.Equal(4, Rows.Count);
            Assert.Equal(3, Rows.Count(r => r.row.EMAIL == null));
            Assert.Equal(new System.DateTime(2026, 11, 3, 19, 0, 0), Rows[1].QsoDateTime);
            Assert.Equal(7.074f, Rows[1].Freqency);
            // a QSO already marked as sent starts unselected
            Assert.Equal(new[] { true, true, true, false }, Rows.Select(r => r.Selected));
        }

        [Fact]
        public void AMissingSourceIsReported()
        {
            QslCreatorSetup.Store("ADIF");
            var config = new ProcessObject { SourcePath = "/no/such/log.adi", AdifRowsContainers = new List<AdifRowModel>() };
            Process().DoProcess(config);
            Assert.Equal("ERROR", events.Last().EventText);
            Assert.Empty(config.AdifRowsContainers);
        }

        [Fact]
        public void ProcessFillsMissingAddressesFromQrz()
        {
            QslCreatorSetup.Store("ADIF");
            Analyze();
            Process().ExtentWithQrzData(toProcessConfig);
            Assert.Equal("UPDATED", events.Last().EventText);
            Assert.Equal("g4xyz@example.org", Rows[1].row.EMAIL);
            Assert.Equal("Grace", Rows[1].row.NAME);
            Assert.Equal("anna.becker.hamburg.station@exa", Rows[2].row.EMAIL);
            Assert.Null(Rows[3].row.EMAIL);

            events.Clear();
            QslCreatorSetup.Store("ADIF", c => c.QRZ_LOOKUP_PW = "wrong");
            Process().ExtentWithQrzData(toProcessConfig);
            Assert.Equal("ERROR", events.Single().EventText);
        }

        [Fact]
        public void CreateQslsMakesCardsForTheSelectedRowsAndMailsOnlyWhenAsked()
        {
            QslCreatorSetup.Store("ADIF", c => c.OptOutCallSignsList = "G4XYZ,");
            string folder = Analyze();
            // what QsoSelectWindow's toggles do: DL1ABC is left out
            Rows[2].Selected = false;

            var before = StandIns.StoredMails();
            Process().CreateQsls(toProcessConfig, false);
            Assert.Empty(StandIns.MailsSince(before));
            Assert.Equal(new[] { "Y", "Y", null, "Y" }, Rows.Select(r => r.row.QSL_SENT));
            Assert.Equal(2, events.Count(e => e.EventText == "QSL DONE"));
            Assert.Equal("SENT", events.Last().EventText);
            string created = QslCreator.Configuration.ConfigFunctions.GetConfig(true).BaseImageFilePathCreated;
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(created + "x"), Path.GetFileName(created) + "W1AW_DL1TEST_FT8_*.jpg"));

            // with e-mail: W1AW gets its card, G4XYZ opted out, ZZ9ZZZ has no address
            foreach (AdifRowModel row in Rows) { row.Selected = true; row.row.QSL_SENT = null; }
            Rows[2].Selected = false;
            events.Clear();
            Process().CreateQsls(toProcessConfig, true);
            MimeMessage mail = StandIns.MailsSince(before).Single();
            Assert.Equal("eQSL W1AW de DL1TEST 20m FT8", mail.Subject);
            Assert.Single(mail.Attachments);
            Assert.Equal(new[] { "Y", null, null, null }, Rows.Select(r => r.row.QSL_SENT));
            Assert.Contains(events, e => e.EventText == "ERROR" && e.Data.Contains("ZZ9ZZZ"));
        }

        [Fact]
        public void ExportHoldsEveryRowWithItsMarks()
        {
            QslCreatorSetup.Store("ADIF");
            Analyze();
            Process().CreateQsls(toProcessConfig, false);
            Process().WriteAdifExport(toProcessConfig);

            List<AdifRow> exported = new AdifReader(File.ReadAllText(toProcessConfig.TargetPath)).GetAdifRows();
            Assert.Equal(new[] { "W1AW", "G4XYZ", "DL1ABC", "ZZ9ZZZ" }, exported.Select(r => r.CALL));
            Assert.Equal("E", exported[0].QSL_SENT_VIA);
            Assert.Equal("-12", exported[0].RST_RCVD);
            Assert.Equal("Y", exported[3].QSL_SENT);

            toProcessConfig.TargetPath = "/no/such/folder/export.adi";
            Process().WriteAdifExport(toProcessConfig);
            Assert.Equal("ERROR", events.Last().EventText);
        }
    }
}
