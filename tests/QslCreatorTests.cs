/*
 * Covers the QslCreator pieces outside the logbooks: the opt-out list and skip rule, settings
 * storage with encrypted passwords, export and import, the settings check, drawing a card and
 * resizing images. Each settings-based test first calls QslCreatorSetup.Store to get a fresh
 * folder and known values, then changes only what it needs. Image assertions compare sizes and
 * sample single pixels rather than whole images.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using LORVIMEX.Common.Hamradio;
using LORVIMEX.Crypto.Hamradio;
using QSLCreator;
using QSLCreator.Graphics;
using QslCreator.Configuration;
using QslCreator.Graphics;
using Xunit;

namespace Hamradio.Tests
{
    /// <summary>
    /// 005 QslCreator: the opt-out refresh, settings, the settings check, the card and the image
    /// steps.
    /// </summary>
    public class QslCreatorTests
    {
        [Fact]
        public void OptOutListComesFromTheMakersServiceAndSkipsItsCalls()
        {
            // The account name is sent encrypted with EncryptString, whose output is the same on
            // each call.
            List<OptOut.OptOutObject> list = OptOut.getOnlineIgnoreList(PasswordCrypt.EncryptString(StandIns.QrzUser));
            Assert.Equal(new[] { "OH2OPT" }, list.Select(o => o.COL_CALLSIGN));

            ConfigQslCreator config = QslCreatorSetup.Store("HRD", c => { c.OptOutCallSignsList = "OH2OPT,"; c.IgNoreCallSigns = ",K1IGN"; });
            // Matching ignores case, and both the opt-out list and the ignore list are consulted.
            Assert.True(OptOut.MustSkip("oh2opt", config));
            Assert.True(OptOut.MustSkip("K1IGN", config));
            Assert.False(OptOut.MustSkip("W1AW", config));
            // a call that is only part of a listed one is not skipped
            Assert.False(OptOut.MustSkip("OH2OP", config));
        }

        [Fact]
        public void SettingsKeepPasswordsEncryptedAndSurviveExportAndImport()
        {
            QslCreatorSetup.Store("LOG4OM", c => { c.QRZCQ_LOOKUP_PW = "cq-secret"; c.UDPPort = "2333"; });
            // Settings.Default holds encrypted text, which Decrypt turns back into the password.
            Assert.NotEqual(StandIns.SmtpPassword, QslCreator.Properties.Settings.Default.SMTPPw);
            Assert.Equal(StandIns.SmtpPassword, PasswordCrypt.Decrypt(QslCreator.Properties.Settings.Default.SMTPPw));
            Assert.Equal(StandIns.MariaPassword, ConfigFunctions.GetConfig(true).MariaDatabasePassword);
            // GetConfig(false) returns passwords as stored, encrypted, while GetConfig(true)
            // returns them decrypted.
            Assert.Equal(QslCreator.Properties.Settings.Default.QRZ_LOOKUP_PW, ConfigFunctions.GetConfig(false).QRZ_LOOKUP_PW);

            string file = Path.Combine(StandIns.NewTempFolder(), "mine.qsl_saveconfig");
            ConfigFunctions.ExportSettings(file);
            // The exported file holds passwords encrypted, so the plain SMTP password must not
            // appear in it.
            Assert.DoesNotContain(StandIns.SmtpPassword, File.ReadAllText(file));
            // Different values are saved before importing, so the checks below pass only if the
            // import restores them.
            QslCreatorSetup.Store("ADIF", c => { c.SMTPPw = "other"; c.QRZCQ_LOOKUP_PW = "other"; c.QslCardTextColor = TextColor.Red; });

            ConfigQslCreator imported = ConfigFunctions.ImportSettings(file);
            // ImportSettings returns passwords already decrypted.
            Assert.Equal(StandIns.SmtpPassword, imported.SMTPPw);
            ConfigFunctions.UpdateConfig(imported);
            ConfigQslCreator config = ConfigFunctions.GetConfig(true);
            Assert.Equal("LOG4OM", config.LoggingSystem);
            Assert.Equal(StandIns.SmtpPassword, config.SMTPPw);
            Assert.Equal(StandIns.QrzPassword, config.QRZ_LOOKUP_PW);
            Assert.Equal("cq-secret", config.QRZCQ_LOOKUP_PW);
            Assert.Equal(StandIns.MariaPassword, config.MariaDatabasePassword);
            Assert.Equal(TextColor.Yellow, config.QslCardTextColor);
            // The start date set by Store survives as well.
            Assert.Equal(new DateTime(2026, 1, 1), config.FromDateDefault);
        }

        [Fact]
        public void SettingsCheckPassesAGoodSetup()
        {
            QslCreatorSetup.Store("HRD");
            QSLCreator.ConfigStatus status = ConfigFunctions.IsConfigValid();
            // On failure, the assertion message lists every check line, with errors flagged.
            Assert.True(status.isValid, string.Join("\n", status.msgs.Select(m => m.msg + (m.err ? " - ERROR" : ""))));
            List<string> lines = status.msgs.Select(m => m.msg).ToList();
            Assert.Contains("Database/Server MariaDb reachable", lines);
            Assert.Contains("Has valid dimensions", lines);
            Assert.Contains("SMTP Server can be accessed", lines);
            Assert.DoesNotContain(status.msgs, m => m.err);
        }

        [Fact]
        public void SettingsCheckFailsOnAMissingImageAndAnUnreachableSmtpPort()
        {
            // Three comma-separated image names: one present, one missing, one PNG. Port 1 cannot
            // be reached, and the SQLite path does not exist.
            ConfigQslCreator config = QslCreatorSetup.Store("N1MM", c => { c.ImageFileName = "bg.jpg,missing.jpg,card.png"; c.SMTPMailPort = "1"; c.SQLiteDBPath = "/no/such/n1mm.s3db"; });
            using (var png = new Bitmap(1700, 1300))
            {
                // The PNG is saved under the backslash name, because that is the path the settings
                // check reads.
                png.Save(config.BaseImageFilePath + @"\card.png", System.Drawing.Imaging.ImageFormat.Png);
            }
            QSLCreator.ConfigStatus status = ConfigFunctions.IsConfigValid();
            Assert.False(status.isValid);
            List<string> errors = status.msgs.Where(m => m.err).Select(m => m.msg).ToList();
            Assert.Contains("File missing.jpg not found", errors);
            Assert.Contains("Is not a jpg image", errors);
            Assert.Contains("SMTP Server IPAddress/Port can not be reached", errors);
            // All four failing checks are reported in one run.
            Assert.Contains("SQLite Database filepath invalid", errors);
        }

        [Fact]
        public void WrongImageSizeIsReportedButLeavesTheSetupValid()
        {
            ConfigQslCreator config = QslCreatorSetup.Store("ADIF");
            // Overwrites the backslash-named copy, the one the check reads, with an 800 by 600
            // image.
            StandIns.MakeJpeg(config.BaseImageFilePath + @"\" + QslCreatorSetup.Background, 800, 600, Color.Navy);
            QSLCreator.ConfigStatus status = ConfigFunctions.IsConfigValid();
            // Wrong dimensions add an error line but leave isValid true.
            Assert.True(status.isValid);
            Assert.Contains(status.msgs, m => m.err && m.msg == "Image has INVALID dimensions");
        }

        [Fact]
        public void ExampleCardIsDrawnOnTheBackground()
        {
            ConfigQslCreator config = QslCreatorSetup.Store("HRD");
            // the sample contact of QslExample
            var card = new QslCardObject
            {
                CallSignTo = "HIM/HER", CallSignFrom = "ME", DateQso = DateTime.Now, ReceiveReport = "59 +10dB", SendReport = "59 +10dB",
                Band = "40m", Freq = 7.155f, Freq_rx = 7.155f, Mode = "MFSK", SubMode = "FT4", Prop_mode = "", Sat_Name = "", Band_rx = "40m"
            };
            // Create_eQSL returns the written JPEG's path: the output folder, then the call with /
            // turned into _, the own call and the mode.
            string path = new eQSLImage().Create_eQSL(card);
            Assert.StartsWith(config.BaseImageFilePathCreated + "HIM_HER_ME_MFSK_", path);
            Assert.True(LORVIMEX.Graphics.Hamradio.CommonGraphFunctions.HasJpegHeader(path));
            using (var made = new Bitmap(path))
            using (var background = new Bitmap(config.BaseImageFilePath + QslCreatorSetup.Background))
            {
                // The card keeps the background's size, which is read here from the name without a
                // backslash.
                Assert.Equal(background.Size, made.Size);
                // text in yellow where the call is written, the background elsewhere
                bool textDrawn = Enumerable.Range(160, 400).Any(x => Enumerable.Range(1000, 60).Any(y => made.GetPixel(x, y).R > 150));
                Assert.True(textDrawn);
                // The top right corner stays background, with red below 60.
                Assert.True(made.GetPixel(1650, 50).R < 60);
            }
            // A card without date, reports or band, and with Prop_mode null, yields an empty
            // string instead of a path.
            Assert.Equal("", new eQSLImage().Create_eQSL(new QslCardObject { CallSignTo = "X", CallSignFrom = "Y", Mode = "FT8", Prop_mode = null }));
        }

        [Fact]
        public void ImagesAreResizedToTheCardWithoutDistortion()
        {
            using (var source = new Bitmap(1000, 500))
            {
                using (var gr = Graphics.FromImage(source))
                {
                    gr.Clear(Color.White);
                    gr.FillRectangle(Brushes.Red, 0, 0, 250, 500);
                }
                // The 1000 by 500 source has a red left quarter, 250 pixels wide, on white.
                using (var resized = (Bitmap)ImageExtension.ResizeImageKeepAspectRatio(source, 1700, 1300))
                using (Bitmap overlaid = resized.OverlayImage())
                {
                    Assert.Equal(new Size(1700, 1300), resized.Size);
                    // scaled by 2.6 to cover the height, the red quarter ends at 650 - 450 = 200
                    Assert.Equal(Color.Red.ToArgb(), resized.GetPixel(150, 650).ToArgb());
                    // At x 300, past the red edge at 200, the pixel is white.
                    Assert.Equal(Color.White.ToArgb(), resized.GetPixel(300, 650).ToArgb());
                    Assert.Equal(resized.Size, overlaid.Size);
                    // OverlayImage keeps the size and leaves this sample pixel unchanged.
                    Assert.Equal(resized.GetPixel(150, 650), overlaid.GetPixel(150, 650));
                }
            }
        }
    }
}
