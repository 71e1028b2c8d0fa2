using System.Collections.Generic;
using System.IO;
using System.Linq;
using AdifExtender.Configuration;
using AdifExtender.Process;
using LORVIMEX.Adif.HamRadio;
using Xunit;

namespace Hamradio.Tests
{
    /// <summary>
    /// 009 ADIF reading and writing, and 003 AdifExtender's job through its own ProcessAdif.
    /// </summary>
    public class AdifTests
    {
        private const string Log =
            "Exported by a logger <ADIF_VER:5>3.1.0 <eoh>\n" +
            "<CALL:4>W1AW <name:3>Old <qso_date:8:D>20261102 <Time_On:4>1830 <COMMENT:9>a <b> c d <MY_FIELD:2>xy <eor>\n" +
            "<call:5>G4XYZ<BAND:3>40m<EOR>\n" +
            "<CALL:6>ZZ9ZZZ <EMAIL:14>old@example.org <EOR>\n";

        [Fact]
        public void FieldsAreReadByTheirLengthAndWrittenBackWhole()
        {
            List<AdifRow> rows = new AdifReader(Log).GetAdifRows();
            Assert.Equal(3, rows.Count);
            Assert.Equal("W1AW", rows[0].CALL);
            Assert.Equal("Old", rows[0].NAME);
            Assert.Equal("a <b> c d", rows[0]["COMMENT"]);
            Assert.Equal("xy", rows[0]["my_field"]);
            Assert.Equal("40m", rows[1].BAND);
            Assert.Null(rows[1].EMAIL);
            // the value is as long as its tag says
            Assert.Equal("old@example.or", rows[2].EMAIL);

            string export = AdifHelper.ExportAsADIF(rows);
            string path = Path.Combine(StandIns.NewTempFolder(), "out.adi");
            Assert.True(AdifWriter.CreateAdifFile(export, path));
            List<AdifRow> again = new AdifReader(File.ReadAllText(path)).GetAdifRows();
            Assert.Equal(rows.Select(r => r.Fields.ToList()), again.Select(r => r.Fields.ToList()));
            Assert.False(AdifWriter.CreateAdifFile(export, Path.Combine(path, "no", "dir.adi")));
        }

        [Fact]
        public void SenderCallIsTheFirstOfStationOperatorOwnerAndLookupId()
        {
            Assert.Equal("DL1TEST", AdifHelper.SelectSenderCallSign("DL1TEST", "DL2OP", "DL3OWN", "DL4ID"));
            Assert.Equal("DL2OP", AdifHelper.SelectSenderCallSign("", "DL2OP", "DL3OWN", "DL4ID"));
            Assert.Equal("DL4ID", AdifHelper.SelectSenderCallSign("", "", null, "DL4ID"));
        }

        [Fact]
        public void AdifExtenderSettingsAreExportedWithTheirPasswordEncrypted()
        {
            ConfigFunctions.UpdateConfig(new ConfigAdifExtender { QRZ_LOOKUP_ID = StandIns.QrzUser, QRZ_LOOKUP_PW = StandIns.QrzPassword, AdifSource = "in.adi", AdifTarget = "out.adi" });
            Assert.Equal(StandIns.QrzPassword, ConfigFunctions.GetConfig(true).QRZ_LOOKUP_PW);
            Assert.NotEqual(StandIns.QrzPassword, ConfigFunctions.GetConfig(false).QRZ_LOOKUP_PW);

            string file = Path.Combine(StandIns.NewTempFolder(), "adifextender.config");
            ConfigFunctions.ExportSettings(file);
            Assert.DoesNotContain(">" + StandIns.QrzPassword + "<", File.ReadAllText(file));
            ConfigAdifExtender imported = ConfigFunctions.ImportSettings(file);
            Assert.Equal(StandIns.QrzPassword, imported.QRZ_LOOKUP_PW);
            Assert.Equal("out.adi", imported.AdifTarget);
        }

        private static List<string> Extend(string source, string target, string password)
        {
            ConfigFunctions.UpdateConfig(new ConfigAdifExtender { QRZ_LOOKUP_ID = StandIns.QrzUser, QRZ_LOOKUP_PW = password, AdifSource = source, AdifTarget = target });
            var messages = new List<string>();
            var process = new ProcessAdif();
            process.OnMessageReceived += (s, e) => messages.Add(((ProcessObjects.LogEventArgs)e).Data);
            process.DoProcess(new ProcessObject
            {
                SourcePath = source,
                TargetPath = target,
                Update_Name = true,
                Update_eMail = true,
                Update_Adress = true,
                Update_CQZGridITUChk = true,
                Update_LatLonCheck = false
            });
            return messages;
        }

        [Fact]
        public void ExtendingALogFillsTheCheckedGroupsAndKeepsTheRest()
        {
            string folder = StandIns.NewTempFolder();
            string source = Path.Combine(folder, "in.adi");
            string target = Path.Combine(folder, "out.adi");
            File.WriteAllText(source, Log);

            List<string> messages = Extend(source, target, StandIns.QrzPassword);

            Assert.Contains("3 Records found", messages);
            Assert.Contains("Looking for ZZ9ZZZ", messages);
            List<AdifRow> rows = new AdifReader(File.ReadAllText(target)).GetAdifRows();
            AdifRow w1aw = rows[0];
            Assert.Equal("Hiram Maxim", w1aw.NAME);
            Assert.Equal("w1aw@example.org", w1aw.EMAIL);
            Assert.Equal("225 Main Street Newington 06111", w1aw.ADDRESS);
            Assert.Equal("CT", w1aw.STATE);
            Assert.Equal("FN31PR", w1aw.GRIDSQUARE);
            Assert.Equal("5", w1aw.CQZ);
            Assert.Null(w1aw.LAT);
            Assert.Equal("a <b> c d", w1aw["COMMENT"]);
            Assert.Equal("xy", w1aw["MY_FIELD"]);
            // the lookup has no state for G4XYZ: the row gets none
            Assert.Equal("England", rows[1].COUNTRY);
            Assert.Null(rows[1].STATE);
            // an unknown call keeps its fields as they were
            Assert.Equal(new AdifReader(Log).GetAdifRows()[2].Fields, rows[2].Fields);
        }

        [Fact]
        public void NothingIsWrittenForAMissingSourceAnEmptyLogOrNoSession()
        {
            string folder = StandIns.NewTempFolder();
            string target = Path.Combine(folder, "out.adi");

            Assert.Contains("Soure File NOT found", Extend(Path.Combine(folder, "missing.adi"), target, StandIns.QrzPassword));

            string empty = Path.Combine(folder, "empty.adi");
            File.WriteAllText(empty, "header only <EOH>\n");
            Assert.Contains("No Records found in source", Extend(empty, target, StandIns.QrzPassword));

            string source = Path.Combine(folder, "in.adi");
            File.WriteAllText(source, Log);
            List<string> messages = Extend(source, target, "wrong");
            Assert.Contains("Can not establish QRZ Session, please check settings", messages);
            Assert.Contains("Process Terminated", messages);
            Assert.False(File.Exists(target));
        }
    }
}
