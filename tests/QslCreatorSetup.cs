/*
 * Saves a complete QslCreator configuration for one logging system and returns it as read back.
 * Each call makes a new temp folder holding a 1700 by 1300 navy background and sets the SMTP, QRZ,
 * database, template and card fields. It then lets the caller's action change any of them before
 * saving. Fields it does not set keep whatever was saved before.
 */
using System;
using System.Drawing;
using System.IO;
using LORVIMEX.Common.Hamradio;
using QSLCreator;
using QslCreator.Configuration;

namespace Hamradio.Tests
{
    /// <summary>
    /// Stores a working QslCreator configuration through ConfigFunctions.UpdateConfig, as the
    /// Settings window does, pointed at the stand-ins.
    /// </summary>
    public static class QslCreatorSetup
    {
        public const string Background = "bg.jpg";

        public static ConfigQslCreator Store(string loggingSystem, Action<ConfigQslCreator> change = null)
        {
            // The code joins BaseImageFilePath + name for a card's background and
            // BaseImageFilePath + "\" + name when checking it; on Windows both are one file, here
            // the background is placed under both names.
            string folder = StandIns.NewTempFolder() + "/";
            // On systems whose separator is a slash, the backslash becomes part of the subfolder's
            // name.
            Directory.CreateDirectory(folder + @"generated\");
            // 1700 by 1300 is a size the settings check accepts, whereas an 800 by 600 image is
            // reported as invalid.
            StandIns.MakeJpeg(folder + Background, 1700, 1300, Color.Navy);
            File.Copy(folder + Background, folder + @"\" + Background);

            // GetConfig(true) returns passwords decrypted, so plain passwords can be assigned
            // below and UpdateConfig stores them encrypted.
            ConfigQslCreator config = ConfigFunctions.GetConfig(true);
            config.LoggingSystem = loggingSystem;
            config.SMTPMailHost = StandIns.SmtpHost;
            config.SMTPMailPort = StandIns.SmtpPort.ToString();
            config.SMTPUser = StandIns.SmtpUser;
            config.SMTPPw = StandIns.SmtpPassword;
            config.SMTPSSL = false;
            config.SMTPSystem = "SMTP";
            config.SMTPEmailFrom = "dl1test@example.org";
            config.SendBcc = false;
            config.SMTPEmailBCC = "";
            config.SMTPThrottle = false;
            config.DebugEmails = false;
            config.DebugMode = false;
            // The angle-bracket placeholders are filled per contact, giving subjects such as eQSL
            // W1AW de DL1TEST 20m FT8.
            config.MailSubjectTemplate = "eQSL <OM> de <MYCALL> <BAND> <MODE>";
            config.MailBodyTemplate = "Dear <OM>, QSO on <DATETIME>, <FREQ>, report <RPTS>/<RPTR>. 73 de <MYCALL>";
            config.BaseImageFilePath = folder;
            config.ImageFileName = Background;
            config.ImageQSLMSG = "Thanks for the QSO";
            config.QslCardTextColor = TextColor.Yellow;
            config.QRZ_LOOKUP_ENABLED = true;
            config.QRZ_LOOKUP_ID = StandIns.QrzUser;
            config.QRZ_LOOKUP_PW = StandIns.QrzPassword;
            config.UseAccessDB = false;
            config.MariaDatabaseIPAddress = "localhost";
            config.MariaDatabasePort = "3306";
            config.MariaDatabaseName = StandIns.MariaDatabase;
            config.MariaDatabaseUser = StandIns.MariaUser;
            config.MariaDatabasePassword = StandIns.MariaPassword;
            config.UseV5StyleDB = false;
            // OH2OPT is the call the opt-out and processing tests expect to be skipped.
            config.OptOutCallSignsList = "OH2OPT,";
            config.IgNoreCallSigns = "";
            config.AutoSaveConfig = false;
            config.FromDateDefault = new DateTime(2026, 1, 1);
            // The caller's change runs last, so it can override any value set above.
            change?.Invoke(config);
            ConfigFunctions.UpdateConfig(config);
            // Returns the saved settings as read back, with passwords decrypted.
            return ConfigFunctions.GetConfig(true);
        }
    }
}
