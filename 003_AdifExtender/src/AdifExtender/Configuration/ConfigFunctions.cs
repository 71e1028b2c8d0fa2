/*
 * Moves the tool's four settings (lookup ID, lookup password, ADIF source and ADIF target) between
 * the application's user settings, an XML file and a ConfigAdifExtender object. The password is
 * kept encrypted in the user settings. UpdateConfig encrypts it before saving, GetConfig(true)
 * decrypts it when reading, and GetConfig(false) returns the stored form unchanged. ExportSettings
 * writes that stored, still encrypted form to XML, and ImportSettings decrypts it after reading,
 * so an exported file reads back to a plain password.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using log4net;
using LORVIMEX.Crypto.Hamradio;

namespace AdifExtender.Configuration
{
    public static class ConfigFunctions
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Only returns the object and saves nothing. Passing the result to UpdateConfig encrypts
        /// the password again before it is stored.
        /// </summary>
        public static ConfigAdifExtender ImportSettings(string configurationFileName)
        {

            var serializer = new XmlSerializer(typeof(ConfigAdifExtender));
            ConfigAdifExtender t;

            using (TextReader reader = new StreamReader(configurationFileName))
            {
                t = (ConfigAdifExtender)serializer.Deserialize(reader);
                var pw = PasswordCrypt.Decrypt(t.QRZ_LOOKUP_PW);
                t.QRZ_LOOKUP_PW = pw;
            }
            return t;
        }

        public static void ExportSettings(string configurationFileName)
        {
            // false keeps the password in its encrypted stored form in the written file.
            ConfigAdifExtender config = AdifExtender.Configuration.ConfigFunctions.GetConfig(false);

            var serializer = new XmlSerializer(typeof(ConfigAdifExtender));
            using (TextWriter writer = new StreamWriter(configurationFileName))
            {

                serializer.Serialize(writer, config);
            }
        }

        public static ConfigAdifExtender GetConfig(Boolean decrypt)
        {
            var config = new ConfigAdifExtender()
            {
                QRZ_LOOKUP_PW = (decrypt == true) ? PasswordCrypt.Decrypt(Properties.Settings.Default.QRZ_LOOKUP_PW) : Properties.Settings.Default.QRZ_LOOKUP_PW,
                QRZ_LOOKUP_ID = Properties.Settings.Default.QRZ_LOOKUP_ID,
                AdifSource = Properties.Settings.Default.AdifSource,
                AdifTarget = Properties.Settings.Default.AdifTarget
            };
            return config;
        }

        /// <summary>
        /// Returns "Config Updated", or, if any step throws, logs the message and stack trace and
        /// returns the error text instead of rethrowing. Save runs only after all four values are
        /// assigned.
        /// </summary>
        public static string UpdateConfig(ConfigAdifExtender config)
        {
            string status = "Config Updated";
            try
            {
                Properties.Settings.Default.QRZ_LOOKUP_PW = PasswordCrypt.Crypt(config.QRZ_LOOKUP_PW);
                Properties.Settings.Default.QRZ_LOOKUP_ID = config.QRZ_LOOKUP_ID;
                Properties.Settings.Default.AdifSource = config.AdifSource;
                Properties.Settings.Default.AdifTarget = config.AdifTarget;
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                log.Error("Exception in UpdateConfig");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                status = "Error Updating config";
            }
            return status;
        }
   }

/* XMLSerializer requires getters and setters */
    public class ConfigAdifExtender
    {
        public string QRZ_LOOKUP_ID { get; set; }
        public string QRZ_LOOKUP_PW { get; set; }
        public string AdifSource { get; set; }
        public string AdifTarget { get; set; }
   }
}
