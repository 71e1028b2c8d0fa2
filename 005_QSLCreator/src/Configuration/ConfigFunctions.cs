/*
 * Moves program settings between the application's Settings.Default store, ConfigQslCreator
 * objects and XML files, and checks a configuration before use. Four passwords (SMTP, both lookup
 * services and MariaDB) are kept encrypted in the store and in exported files. GetConfig decrypts
 * them when asked, UpdateConfig encrypts them before saving, and ImportSettings decrypts them
 * after reading a file. IsConfigValid takes a decrypted snapshot and returns a validity flag with
 * messages on the output folder, log source, card images, SMTP server and autosave folder.
 */
using log4net;
using LORVIMEX.Crypto.Hamradio;
using LORVIMEX.Graphics.Hamradio;
using LORVIMEX.NetworkLib.Hamradio.Common;
using QSLCreator;
using QslCreator.Database;
using QslCreator.Common;
using QslCreator.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace QslCreator.Configuration
{
    public static class ConfigFunctions
    {
        #region Private Static Members
        private static readonly ILog log = 
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Appended to the image base path by plain concatenation to form BaseImageFilePathCreated,
        /// so the base path needs its own trailing separator: C:\Qsl\ gives C:\Qsl\generated\.
        /// </summary>
        private static string _eQsl1QslCreatedImages = @"generated\";
        #endregion

        #region Static Functions
        /// <summary>
        /// Reads an exported XML file and decrypts SMTPPw, QRZ_LOOKUP_PW, QRZCQ_LOOKUP_PW and
        /// MariaDatabasePassword, the fields that ExportSettings writes still encrypted, so the
        /// result holds plain passwords as GetConfig(true) would. The object is only returned;
        /// nothing is written to Settings.Default here.
        /// </summary>
        public static ConfigQslCreator ImportSettings(string configurationFileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ConfigQslCreator));
            string Decrypted;
            string DecryptedQrz;
            ConfigQslCreator retobj = new ConfigQslCreator();

            // A missing file or malformed XML throws out of this method; the using block still
            // closes the reader.
            using (TextReader reader = new StreamReader(configurationFileName))
            {
                retobj = (ConfigQslCreator)serializer.Deserialize(reader);
                Decrypted = PasswordCrypt.Decrypt(retobj.SMTPPw);
                retobj.SMTPPw = Decrypted;
                DecryptedQrz = PasswordCrypt.Decrypt(retobj.QRZ_LOOKUP_PW);
                retobj.QRZ_LOOKUP_PW = DecryptedQrz;

                retobj.QRZCQ_LOOKUP_PW = PasswordCrypt.Decrypt(retobj.QRZCQ_LOOKUP_PW);
                string mariaDbPassword = PasswordCrypt.Decrypt(retobj.MariaDatabasePassword);
                retobj.MariaDatabasePassword = mariaDbPassword;
            }

            return retobj;
        }

        /// <summary>
        /// Serializes GetConfig(false), so the file carries the passwords as stored (encrypted),
        /// which is the form ImportSettings decrypts. StreamWriter replaces any existing file of
        /// that name.
        /// </summary>
        public static void ExportSettings(string configurationFileName)
        {
            ConfigQslCreator config = GetConfig(false);
            XmlSerializer serializer = new XmlSerializer(typeof(ConfigQslCreator));
            using (TextWriter writer = new StreamWriter(configurationFileName))
            {
                serializer.Serialize(writer, config);
            }
        }

        /// <summary>
        /// Builds a new snapshot from Settings.Default on each call, so changes to the returned
        /// object affect nothing until they are passed to UpdateConfig. With decrypt true the four
        /// password fields come back plain; with false they come back as stored.
        /// BaseImageFilePathCreated is not a stored setting but is derived here, which is why
        /// UpdateConfig writes no value for it.
        /// </summary>
        public static ConfigQslCreator GetConfig(bool decrypt)
        {
            return new ConfigQslCreator
            {
                SMTPMailHost = Settings.Default.SMTPMailHost,
                SMTPMailPort = Settings.Default.SMTPMailPort,
                SMTPUser = Settings.Default.SMTPUser,
                SMTPSystem = Settings.Default.SMTPSystem,
                SMTPPw = decrypt ? PasswordCrypt.Decrypt(Settings.Default.SMTPPw) : Settings.Default.SMTPPw,
                SMTPEmailFrom = Settings.Default.SMTPEmailFrom,
                SMTPEmailBCC = Settings.Default.SMTPEmailBCC,
                SendBcc = Settings.Default.SendBcc,
                SMTPSSL = Settings.Default.SMTPSSL,
                MailBodyTemplate = Settings.Default.MailBodyTemplate,
                MailSubjectTemplate = Settings.Default.MailSubjectTemplate,
                SMTPThrottle = Settings.Default.SMTPThrottle,
                SMTPThrottleWaitTimeInSec = Settings.Default.SMTPThrottleWaitTimeInSec,
                SMTPThrottleWaitTimeEveryXEmails = Settings.Default.SMTPThrottleWaitTimeEveryXEmails,
                IgnoreSSLCertificateMismatch = Settings.Default.IgnoreSSLCertificateMismatch,
                AccessDBPath = Settings.Default.AccessDBPath,
                BaseImageFilePath = Settings.Default.BaseImageFilePath,
                BaseImageFilePathCreated = Settings.Default.BaseImageFilePath + _eQsl1QslCreatedImages,
                ImageFileName = Settings.Default.ImageFileName,
                ImageQSLMSG = Settings.Default.ImageQSLMSG,
                QslCardTextColor = Settings.Default.QslCardTextColor,
                QslCardDisplayFreq = Settings.Default.QslCardDisplayFreq,
                QslCarddDisplayBand = Settings.Default.QslCarddDisplayBand,
                QslCardDisplayRCV = Settings.Default.QslCardDisplayRCV,
                QslCardDisplayRST = Settings.Default.QslCardDisplayRST,
                QslCardDisplaySubMode = Settings.Default.QslCardDisplaySubMode,
                QslCardDisplayRX = Settings.Default.QslCardDisplayRX,
                QRZ_LOOKUP_PW = decrypt ? PasswordCrypt.Decrypt(Settings.Default.QRZ_LOOKUP_PW) : Settings.Default.QRZ_LOOKUP_PW,
                QRZ_LOOKUP_ID = Settings.Default.QRZ_LOOKUP_ID,
                QRZ_LOOKUP_ENABLED = Settings.Default.QRZ_LOOKUP_ENABLED,
                QRZCQ_LOOKUP_PW = decrypt ? PasswordCrypt.Decrypt(Settings.Default.QRZCQ_LOOKUP_PW) : Settings.Default.QRZCQ_LOOKUP_PW,
                QRZCQ_LOOKUP_ID = Settings.Default.QRZCQ_LOOKUP_ID,
                QRZCQ_LOOKUP_ENABLED = Settings.Default.QRZCQ_LOOKUP_ENABLED,
                UseAccessDB = Settings.Default.UseAccessDB,
                MariaDatabaseName = Settings.Default.MariaDatabaseName,
                MariaDatabaseUser = Settings.Default.MariaDatabaseUser,
                MariaDatabasePassword = decrypt ? PasswordCrypt.Decrypt(Settings.Default.MariaDatabasePassword) : Settings.Default.MariaDatabasePassword,
                MariaDatabaseIPAddress = Settings.Default.MariaDatabaseIPAddress,
                MariaDatabasePort = Settings.Default.MariaDatabasePort,
                UDPPort = Settings.Default.UDPPort,
                LoggingSystem = Settings.Default.LoggingSystem,
                SQLiteDBPath = Settings.Default.SQLiteDBPath,
                DebugMode = Settings.Default.DebugMode,
                DebugEmails = Settings.Default.DebugEmails,
                IgNoreCallSigns = Settings.Default.IgNoreCallSigns,
                OptOutCallSignsList = Settings.Default.OptOutCallSignsList,
                AdifSource = Settings.Default.AdifSource,
                AdifTarget = Settings.Default.AdifTarget,
                AutoSaveConfig = Settings.Default.AutoSaveConfig,
                AutoSaveConfigPath = Settings.Default.AutoSaveConfigPath,
                UseV5StyleDB = Settings.Default.UseV5StyleDB,
                LOG4OM_SQLiteDBPath = Settings.Default.LOG4OM_SQLiteDBPath,
                FromDateDefault = Settings.Default.FromDateDefault
            };
        }

        /// <summary>
        /// Copies the object back into Settings.Default, encrypting the four passwords, then saves;
        /// it therefore expects plain passwords, as GetConfig(true) or ImportSettings supply. If
        /// any step throws, settings assigned before it stay changed in memory but Save is skipped,
        /// and the caller gets "Error Updating config" instead of "Config Updated".
        /// </summary>
        public static string UpdateConfig(ConfigQslCreator config)
        {
            string retVal = "Config Updated";
            try
            {
                Settings.Default.SMTPMailHost = config.SMTPMailHost;
                Settings.Default.SMTPMailPort = config.SMTPMailPort;
                Settings.Default.SMTPUser = config.SMTPUser;
                Settings.Default.SMTPPw = PasswordCrypt.Crypt(config.SMTPPw);
                Settings.Default.SMTPSystem = config.SMTPSystem;
                Settings.Default.SMTPEmailFrom = config.SMTPEmailFrom;
                Settings.Default.SMTPSSL = config.SMTPSSL;
                Settings.Default.MailBodyTemplate = config.MailBodyTemplate;
                Settings.Default.MailSubjectTemplate = config.MailSubjectTemplate;
                Settings.Default.SMTPEmailBCC = config.SMTPEmailBCC;
                Settings.Default.SendBcc = config.SendBcc;
                Settings.Default.SMTPThrottle = config.SMTPThrottle;
                Settings.Default.SMTPThrottleWaitTimeInSec = config.SMTPThrottleWaitTimeInSec;
                Settings.Default.SMTPThrottleWaitTimeEveryXEmails = config.SMTPThrottleWaitTimeEveryXEmails;
                Settings.Default.IgnoreSSLCertificateMismatch = config.IgnoreSSLCertificateMismatch;
                Settings.Default.AccessDBPath = config.AccessDBPath;
                Settings.Default.BaseImageFilePath = config.BaseImageFilePath;
                Settings.Default.ImageFileName = config.ImageFileName;
                Settings.Default.ImageQSLMSG = config.ImageQSLMSG;
                Settings.Default.QslCardTextColor = config.QslCardTextColor;
                Settings.Default.QslCardDisplayFreq = config.QslCardDisplayFreq;
                Settings.Default.QslCarddDisplayBand = config.QslCarddDisplayBand;
                Settings.Default.QslCardDisplayRCV = config.QslCardDisplayRCV;
                Settings.Default.QslCardDisplayRST = config.QslCardDisplayRST;
                Settings.Default.QslCardDisplaySubMode = config.QslCardDisplaySubMode;
                Settings.Default.QslCardDisplayRX = config.QslCardDisplayRX;
                Settings.Default.QRZ_LOOKUP_PW = PasswordCrypt.Crypt(config.QRZ_LOOKUP_PW);   // We encrypt it because it is a personal pw that should be treated carefully
                Settings.Default.QRZ_LOOKUP_ID = config.QRZ_LOOKUP_ID;
                Settings.Default.QRZ_LOOKUP_ENABLED = config.QRZ_LOOKUP_ENABLED;
                Settings.Default.QRZCQ_LOOKUP_PW = PasswordCrypt.Crypt(config.QRZCQ_LOOKUP_PW);   // We encrypt it because it is a personal pw that should be treated carefully
                Settings.Default.QRZCQ_LOOKUP_ID = config.QRZCQ_LOOKUP_ID;
                Settings.Default.QRZCQ_LOOKUP_ENABLED = config.QRZCQ_LOOKUP_ENABLED;
                Settings.Default.LoggingSystem = config.LoggingSystem;
                Settings.Default.UseAccessDB = config.UseAccessDB;
                Settings.Default.MariaDatabaseName = config.MariaDatabaseName;
                Settings.Default.MariaDatabaseUser = config.MariaDatabaseUser;
                Settings.Default.MariaDatabasePassword = PasswordCrypt.Crypt(config.MariaDatabasePassword);
                Settings.Default.MariaDatabaseIPAddress = config.MariaDatabaseIPAddress;
                Settings.Default.MariaDatabasePort = config.MariaDatabasePort;
                Settings.Default.SQLiteDBPath = config.SQLiteDBPath;
                Settings.Default.UDPPort = config.UDPPort;
                Settings.Default.IgNoreCallSigns = config.IgNoreCallSigns;
                Settings.Default.OptOutCallSignsList = config.OptOutCallSignsList;
                Settings.Default.AdifSource = config.AdifSource;
                Settings.Default.AdifTarget = config.AdifTarget;
                Settings.Default.AutoSaveConfig = config.AutoSaveConfig;
                Settings.Default.AutoSaveConfigPath = config.AutoSaveConfigPath;
                Settings.Default.DebugMode = config.DebugMode;
                Settings.Default.DebugEmails = config.DebugEmails;
                Settings.Default.UseV5StyleDB = config.UseV5StyleDB;
                Settings.Default.LOG4OM_SQLiteDBPath = config.LOG4OM_SQLiteDBPath;
                Settings.Default.FromDateDefault = config.FromDateDefault;
                // Only this call persists the new values; the assignments above change them in
                // memory alone.
                Settings.Default.Save();
            }
            catch (Exception ex)
            {
                log.Error("Exception in UpdateConfig");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                retVal = "Error Updating config";
            }

            return retVal;
        }

        static bool IsDirectoryWritable(string path)
        {
            return LORVIMEX.Common.Hamradio.WindowsFolders.CommomFolderOperations.IsFolderWritable(path);
        }

        /// <summary>
        /// Runs each check in turn and collects one message per result. Every failed check in this
        /// method clears isValid, except the unknown source type, invalid image dimensions and
        /// failed SMTP login, which are only reported; a check that throws clears it too.
        /// </summary>
        public static ConfigStatus IsConfigValid()
        {
            // Decrypted, because the SMTP login check further down sends the plain password.
            ConfigQslCreator config = GetConfig(true);
            List<ConfigStatusMessage> statusMsgs = new List<ConfigStatusMessage>();
            // Starts as valid and is only ever set to false below, so a single failing check that
            // counts is enough to fail the whole result.
            ConfigStatus retVal = new ConfigStatus
            {
                isValid = true
            };

            // Across this method, the message constructor gets true as its second argument on
            // failure lines, and true as its third on headings, separators and the per-file detail
            // lines.
            statusMsgs.Add(new ConfigStatusMessage("Results", false, true));
            statusMsgs.Add(new ConfigStatusMessage("----------------------------------------------", false, true));

            // The generated-images folder is checked first and outside the try block, so an
            // exception from this check leaves the method instead of becoming a "Check aborted"
            // line.
            if (IsDirectoryWritable(config.BaseImageFilePathCreated))
            {
                statusMsgs.Add(new ConfigStatusMessage("Write Access " + config.BaseImageFilePathCreated, false, false));
            }
            else
            {
                retVal.isValid = false;
                statusMsgs.Add(new ConfigStatusMessage("Write Access " + config.BaseImageFilePathCreated, true, false));
                log.Error("BaseImageFilePath Not Writable");
            }

            statusMsgs.Add(new ConfigStatusMessage("----------------------------------------------", false, true));

            try
            {
                // ToUpper makes the source name case-insensitive, so "log4om" selects the LOG4OM
                // case; a null LoggingSystem throws and is handled by the catch below.
                switch (config.LoggingSystem.ToUpper())
                {
                    case "HRD":
                        // For HRD, UseAccessDB picks which store is checked: the Access file must
                        // exist; otherwise LogDatabase must reach the MariaDB server.
                        if (config.UseAccessDB)
                        {
                            if (File.Exists(config.AccessDBPath))
                            {
                                statusMsgs.Add(new ConfigStatusMessage("Access Database filepath valid", false, false));
                            }
                            else
                            {
                                retVal.isValid = false;
                                statusMsgs.Add(new ConfigStatusMessage("Access Database filepath invalid", true, false));
                                log.Error("Access Database filepath invalid");
                            }
                        }
                        else
                        {
                            LogDatabase db = new LogDatabase();
                            if (db.TestMariaDBServerAccess())
                            {
                                statusMsgs.Add(new ConfigStatusMessage("Database/Server MariaDb reachable", false, false));
                            }
                            else
                            {
                                retVal.isValid = false;
                                statusMsgs.Add(new ConfigStatusMessage("Database/Server MariaDb not reachable", true, false));
                                log.Error("Database/Server MariaDb not reachable");
                            }
                        } 

                        break;
                    case "N1MM":
                        // N1MM and LOG4OM only need their SQLite file to exist; the file is not
                        // opened here.
                        if (File.Exists(config.SQLiteDBPath))
                        {
                            statusMsgs.Add(new ConfigStatusMessage("SQLite Database filepath valid", false, false));
                        }
                        else
                        {
                            retVal.isValid = false;
                            statusMsgs.Add(new ConfigStatusMessage("SQLite Database filepath invalid", true, false));
                            log.Error("SQLite Database filepath invalid");
                        }

                        break;
                    // ADIF has nothing to check and always adds a passing line.
                    case "ADIF":
                        statusMsgs.Add(new ConfigStatusMessage("Using ADIF files", false, false));
                        break;
                    case "LOG4OM":
                        if (File.Exists(config.LOG4OM_SQLiteDBPath))
                        {
                            statusMsgs.Add(new ConfigStatusMessage("LOG4OM Database filepath valid", false, false));
                        }
                        else
                        {
                            retVal.isValid = false;
                            statusMsgs.Add(new ConfigStatusMessage("LOG4OM Database filepath invalid", true, false));
                            log.Error("LOG4OM Database filepath invalid");
                        }

                        break;
                    default:
                        statusMsgs.Add(new ConfigStatusMessage("Undefined Source type", true, false));
                        break;
                }

                statusMsgs.Add(new ConfigStatusMessage("----------------------------------------------", false, true));
                // Image checks run only if the base folder exists; a missing folder gives one
                // failure line and no per-file lines.
                if (!Directory.Exists(config.BaseImageFilePath))
                {
                    retVal.isValid = false;
                    statusMsgs.Add(new ConfigStatusMessage("Image filepath invalid", true, false));
                    log.Error("Image filepath invalid");
                }
                else
                {
                    statusMsgs.Add(new ConfigStatusMessage("Image filepath valid", false, false));
                    // ImageFileName may list several names separated by commas, each joined to the
                    // base folder with a backslash: base C:\Qsl with "a.jpg,b.jpg" checks
                    // C:\Qsl\a.jpg and C:\Qsl\b.jpg. Names are not trimmed, so "a.jpg, b.jpg"
                    // looks for " b.jpg".
                    List<string> imageFiles = config.ImageFileName.Split(',').ToList<string>();
                    foreach (string filePart in imageFiles)
                    {
                        string fullFilePath = config.BaseImageFilePath + @"\" + filePart;
                        if (!File.Exists(fullFilePath))
                        {
                            retVal.isValid = false;
                            statusMsgs.Add(new ConfigStatusMessage("File " + filePart + " not found", true, false));
                            log.Error("File " + filePart + " not found");
                        }
                        else
                        {
                            statusMsgs.Add(new ConfigStatusMessage("File " + filePart + " found", false, true));

                            // The DPI value is only reported and never changes the result.
                            int iDpi = CommonGraphFunctions.GetImageDPI(fullFilePath);
                            statusMsgs.Add(new ConfigStatusMessage("DPI : " + iDpi.ToString(), false, true));

                            // A file without a JPEG header fails the check; only JPEG files go on
                            // to the dimension test.
                            if (CommonGraphFunctions.HasJpegHeader(fullFilePath))
                            {
                                statusMsgs.Add(new ConfigStatusMessage("Is a jpg image", false, false));

                                if (CommonGraphFunctions.HasJpegCorrectSize(fullFilePath))
                                {
                                    statusMsgs.Add(new ConfigStatusMessage("Has valid dimensions", false, false));
                                }
                                else
                                {
                                    statusMsgs.Add(new ConfigStatusMessage("Image has INVALID dimensions", true, false));
                                }
                            }
                            else
                            {
                                retVal.isValid = false;
                                statusMsgs.Add(new ConfigStatusMessage("Is not a jpg image", true, false));
                                log.Error("File " + filePart + " is not a jpg image");
                            }
                        }
                    }
                }

                statusMsgs.Add(new ConfigStatusMessage("----------------------------------------------", false, true));
                // Reachability is tested first, and the login only when the port answers, so an
                // unreachable server yields a single failure line and no login attempt.
                // IsSMTPPortValid reloads the configuration itself rather than using config.
                SMTP smtp = new SMTP();
                LORVIMEX.eMail.Hamradio.SMTPMailKit sMTPMailKit = new LORVIMEX.eMail.Hamradio.SMTPMailKit();
                if (!smtp.IsSMTPPortValid())
                {
                    retVal.isValid = false;
                    statusMsgs.Add(new ConfigStatusMessage("SMTP Server IPAddress/Port can not be reached", true, false));
                    log.Error("SMTP Server IPAddress / Port can not be reached");
                }
                else
                {
                    statusMsgs.Add(new ConfigStatusMessage("SMTP Server IPAddress/Port can be reached", false, false));
                    // CheckAccess receives the decrypted password and the port text parsed to an
                    // int.
                    if (sMTPMailKit.CheckAccess(config.SMTPMailHost, int.Parse(config.SMTPMailPort), config.SMTPUser, config.SMTPPw, config.SMTPSSL, config.SMTPSystem))
                    {
                        statusMsgs.Add(new ConfigStatusMessage("SMTP Server can be accessed", false, false));
                    }
                    else
                    {
                        statusMsgs.Add(new ConfigStatusMessage("SMTP Server cannot be accessed, Check Settings", true, false));
                    }
                }

                statusMsgs.Add(new ConfigStatusMessage("----------------------------------------------", false, true));
                // Autosave settings are checked only when autosave is on. The folder must exist
                // before write access is tested, so a missing folder reports "Not found" rather
                // than a write failure.
                if (config.AutoSaveConfig)
                {
                    statusMsgs.Add(new ConfigStatusMessage("AutoSaved Configuration is Enabled", false, false));
                    if (!Directory.Exists(config.AutoSaveConfigPath))
                    {
                        retVal.isValid = false;
                        statusMsgs.Add(new ConfigStatusMessage(config.AutoSaveConfigPath + " Not found", true, false));
                        log.Error("Path " + config.AutoSaveConfigPath + " not found");
                    }
                    else if (IsDirectoryWritable(config.AutoSaveConfigPath))
                    {
                        statusMsgs.Add(new ConfigStatusMessage("Write Access " + config.AutoSaveConfigPath, false, false));
                        log.Info("AutoSaveConfigPath = " + config.AutoSaveConfigPath);
                    }
                    else
                    {
                        retVal.isValid = false;
                        statusMsgs.Add(new ConfigStatusMessage("Write Access " + config.AutoSaveConfigPath, true, false));
                        log.Error("AutoSaveConfigPath Not Writable");
                    }
                }

                statusMsgs.Add(new ConfigStatusMessage("----------------------------------------------", false, true));
            }
            catch (Exception ex)
            {
                // An exception ends the checks early, so the remaining ones count as failed.
                retVal.isValid = false;
                statusMsgs.Add(new ConfigStatusMessage("Check aborted: " + ex.Message, true, false));
                log.Error("Exception in ConfigStatus Check");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }
            finally
            {
                // Runs on both paths, so the caller always gets the messages gathered so far,
                // including the "Check aborted" line after an exception.
                retVal.msgs = statusMsgs;
            }

            return retVal;
        }
        #endregion
    }
}
