/*
 * Copies the three lookup values of the user-scoped application settings into a new
 * ConfigQrzLookup, and writes such an object back, persisting it with Save.
 */
using System;
using System.Configuration;

namespace QslCreator.Configuration
{
    public static class ConfigFunctions
    {
        public static ConfigQrzLookup GetQrzLookupConfig()
        {
           

               // Each call builds a fresh object, so edits to it change nothing until it is passed
               // to UpdateQrzLookupConfig.
               return new ConfigQrzLookup()
               {
                    QrzLookupURL = QrzLookup.Properties.Settings.Default.QRZ_LOOKUP_URL,
                    QrzAccountName = QrzLookup.Properties.Settings.Default.QRZ_LOOKUP_ID,
                    QrzAccountpw = QrzLookup.Properties.Settings.Default.QRZ_LOOKUP_PW
               };

        }


        /// <summary>
        /// Returns the success text or, on any exception, the error text; the Settings window
        /// closes only on an exact match with the success text.
        /// </summary>
        public static string UpdateQrzLookupConfig(ConfigQrzLookup config)
        {
            string retval = "Config Updated";

            try
            {
                QrzLookup.Properties.Settings.Default.QRZ_LOOKUP_URL = config.QrzLookupURL;
                QrzLookup.Properties.Settings.Default.QRZ_LOOKUP_ID = config.QrzAccountName;
                QrzLookup.Properties.Settings.Default.QRZ_LOOKUP_PW = config.QrzAccountpw;
                QrzLookup.Properties.Settings.Default.Save();

            }
            catch (System.Configuration.ConfigurationErrorsException)
            {
                retval = "Error Updating config";
            }
            catch (Exception)
            {
                retval = "Error Updating config";
            }

            return retval;
        }

    }
}
