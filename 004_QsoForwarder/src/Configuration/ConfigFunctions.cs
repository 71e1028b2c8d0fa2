/*
 * Moves the application's forwarding settings between the persisted user settings store, an
 * in-memory ConfigQsoForwarder object and XML files. GetConfig copies each stored setting into a
 * new ConfigQsoForwarder, and UpdateConfig copies one back and saves it, so that object carries
 * settings between the store, the settings window and files. ExportSettings serializes whatever is
 * currently stored, not an object passed in. ImportSettings only reads a file into an object and
 * leaves applying it to UpdateConfig. ConfigStatusMessage pairs a text with an error flag.
 */
using System.Reflection;
using System.Xml.Serialization;
using System;
using System.IO;
using log4net;

namespace QsoForwarder.Configuration
{
    /// <summary>
    /// Stateless helpers; the only shared state is the settings store reached through
    /// Properties.Settings.Default, which each method reads or writes directly.
    /// </summary>
    public static class ConfigFunctions
    {
        /// <summary>
        /// Logger named after this class, used in this class only by UpdateConfig's error path.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Reads an XML file written by ExportSettings into a ConfigQsoForwarder without touching
        /// the stored settings, so the caller must pass the result to UpdateConfig for it to take
        /// effect. A missing file or malformed XML throws out of this method. Elements absent from
        /// the file leave their property at its default: a file without a TraceLevel element yields
        /// TraceLevel 0, and a missing string element yields null.
        /// </summary>
        public static ConfigQsoForwarder ImportSettings(string configurationFileName)
        {
            // The serializer maps each public read/write property of ConfigQsoForwarder to an
            // element of the same name, so renaming a property changes the file format and older
            // files no longer fill that property.
            XmlSerializer mySerializer = new XmlSerializer(typeof(ConfigQsoForwarder));
            string documentLocation = configurationFileName;
            ConfigQsoForwarder config;
            // The using block closes the file before the object is returned, even if
            // deserialization throws.
            using (TextReader reader = new StreamReader(documentLocation))
            {
                config = (ConfigQsoForwarder)mySerializer.Deserialize(reader);
            }
            return config;
        }

        /// <summary>
        /// Writes the currently stored settings, taken from GetConfig, to the given file,
        /// overwriting any existing file. Edits not yet passed to UpdateConfig are not included,
        /// which is why the settings window saves before exporting.
        /// </summary>
        public static void ExportSettings(string configurationFileName)
        {
            ConfigQsoForwarder config = GetConfig();
            XmlSerializer mySerializer = new XmlSerializer(typeof(ConfigQsoForwarder));
            string documentLocation = configurationFileName;
            // StreamWriter given a path creates or truncates the file, and disposing it flushes
            // the XML to disk.
            using (TextWriter reader = new StreamWriter(documentLocation))
            {
                mySerializer.Serialize(reader, config);
            }
        }

        /// <summary>
        /// Builds a fresh snapshot of the stored settings, and changing the returned object does
        /// not alter the store until it is handed to UpdateConfig. Adding a setting means adding it
        /// to ConfigQsoForwarder, to this method and to UpdateConfig. A setting left out here
        /// reaches exports and the settings window as its default value.
        /// </summary>
        public static ConfigQsoForwarder GetConfig()
        {
            ConfigQsoForwarder config = new ConfigQsoForwarder();
            config.listen_on_port = Properties.Settings.Default.listen_on_port;
            config.broadcast_forward_1 = Properties.Settings.Default.broadcast_forward_1;
            config.broadcast_forward_on_port_1 = Properties.Settings.Default.broadcast_forward_on_port_1;
            config.broadcast_forward_IPAddress_1 = Properties.Settings.Default.broadcast_forward_IPAddress_1;
            config.broadcast_forward_2 = Properties.Settings.Default.broadcast_forward_2;
            config.broadcast_forward_on_port_2 = Properties.Settings.Default.broadcast_forward_on_port_2;
            config.broadcast_forward_IPAddress_2 = Properties.Settings.Default.broadcast_forward_IPAddress_2;

            config.QRZ_forward = Properties.Settings.Default.QRZ_forward;
            config.QRZ_API_URI = Properties.Settings.Default.QRZ_API_URI;
            config.QRZ_API_KEY = Properties.Settings.Default.QRZ_API_KEY;

            config.ClubLog_forward = Properties.Settings.Default.ClubLog_forward;
            config.ClubLog_AppPW = Properties.Settings.Default.ClubLog_AppPW;
            config.ClubLog_CallSign = Properties.Settings.Default.ClubLog_CallSign;
            config.ClubLog_EmailAddress = Properties.Settings.Default.ClubLog_EmailAddress;

            config.HRDLog_forward = Properties.Settings.Default.HRDLog_forward;
            config.HRDLog_UploadCode = Properties.Settings.Default.HRDLog_UploadCode;
            config.HRDLog_CallSign = Properties.Settings.Default.HRDLog_CallSign;
            config.HRDLog_EmailAddress = Properties.Settings.Default.HRDLog_EmailAddress;

            config.EQSL_forward = Properties.Settings.Default.EQSL_forward;
            config.EQSL_PSWD = Properties.Settings.Default.EQSL_PSWD;
            config.EQSL_USER = Properties.Settings.Default.EQSL_USER;
            config.EQSL_QSLMSG = Properties.Settings.Default.EQSL_QSLMSG;

            // Gateway values are read here and written back by UpdateConfig even though the
            // settings window has no controls for them, so they survive a save from that window.
            config.listen_on_port_gateway1 = Properties.Settings.Default.listen_on_port_gateway1;
            config.listen_on_port_gateway1_PORT = Properties.Settings.Default.listen_on_port_gateway1_PORT;
            config.listen_on_port_gateway1_Type = Properties.Settings.Default.listen_on_port_gateway1_Type;
            config.listen_on_port_gateway2 = Properties.Settings.Default.listen_on_port_gateway2;
            config.listen_on_port_gateway2_PORT = Properties.Settings.Default.listen_on_port_gateway2_PORT;
            config.listen_on_port_gateway2_Type = Properties.Settings.Default.listen_on_port_gateway2_Type;

            config.TryParseOnForward1 = Properties.Settings.Default.TryParseOnForward1;
            config.TraceLevel = Properties.Settings.Default.TraceLevel;

            return config;
        }

        /// <summary>
        /// Copies every property of config onto the settings store, persists it with Save and
        /// returns a status text for the caller. The assignments run before Save, so an exception
        /// part-way leaves the earlier values changed in memory for this run but not saved. A null
        /// config throws at the first read and comes back as the error text.
        /// </summary>
        public static string UpdateConfig(ConfigQsoForwarder config)
        {
            string msg = "Config Updated";
            try
            {
                Properties.Settings.Default.listen_on_port = config.listen_on_port;
                Properties.Settings.Default.broadcast_forward_1 = config.broadcast_forward_1;
                Properties.Settings.Default.broadcast_forward_on_port_1 = config.broadcast_forward_on_port_1;
                Properties.Settings.Default.broadcast_forward_IPAddress_1 = config.broadcast_forward_IPAddress_1;
                Properties.Settings.Default.broadcast_forward_2 = config.broadcast_forward_2;
                Properties.Settings.Default.broadcast_forward_on_port_2 = config.broadcast_forward_on_port_2;
                Properties.Settings.Default.broadcast_forward_IPAddress_2 = config.broadcast_forward_IPAddress_2;
                Properties.Settings.Default.QRZ_forward = config.QRZ_forward;
                Properties.Settings.Default.QRZ_API_URI = config.QRZ_API_URI;
                Properties.Settings.Default.QRZ_API_KEY = config.QRZ_API_KEY;
                Properties.Settings.Default.ClubLog_forward = config.ClubLog_forward;
                Properties.Settings.Default.ClubLog_AppPW = config.ClubLog_AppPW;
                Properties.Settings.Default.ClubLog_CallSign = config.ClubLog_CallSign;
                Properties.Settings.Default.ClubLog_EmailAddress = config.ClubLog_EmailAddress;
                Properties.Settings.Default.HRDLog_forward = config.HRDLog_forward;
                Properties.Settings.Default.HRDLog_UploadCode = config.HRDLog_UploadCode;
                Properties.Settings.Default.HRDLog_CallSign = config.HRDLog_CallSign;
                Properties.Settings.Default.HRDLog_EmailAddress = config.HRDLog_EmailAddress;
                Properties.Settings.Default.EQSL_forward = config.EQSL_forward;
                Properties.Settings.Default.EQSL_PSWD = config.EQSL_PSWD;
                Properties.Settings.Default.EQSL_USER = config.EQSL_USER;
                Properties.Settings.Default.EQSL_QSLMSG = config.EQSL_QSLMSG;
                Properties.Settings.Default.listen_on_port_gateway1 = config.listen_on_port_gateway1;
                Properties.Settings.Default.listen_on_port_gateway1_PORT = config.listen_on_port_gateway1_PORT;
                Properties.Settings.Default.listen_on_port_gateway1_Type = config.listen_on_port_gateway1_Type;
                Properties.Settings.Default.listen_on_port_gateway2 = config.listen_on_port_gateway2;
                Properties.Settings.Default.listen_on_port_gateway2_PORT = config.listen_on_port_gateway2_PORT;
                Properties.Settings.Default.listen_on_port_gateway2_Type = config.listen_on_port_gateway2_Type;
                Properties.Settings.Default.TryParseOnForward1 = config.TryParseOnForward1;
                Properties.Settings.Default.TraceLevel = config.TraceLevel;
                // These settings have setters, so they are user-scoped. Save writes them so they
                // are reloaded on the next start; without it the changes last only for the running
                // process.
                Properties.Settings.Default.Save();
            }
            catch (Exception exc)
            {
                // Failures are logged with message and stack trace rather than rethrown, so the
                // caller learns of them only through the returned text.
                log.Info($"Exception in SendBroadcast");
                log.Error(exc.Message);
                log.Error(exc.StackTrace);
                msg = "Error Updating config";
            }
            return msg;
        }
    }

    /// <summary>
    /// Flat settings record used as the XmlSerializer payload and as the carrier between the store
    /// and the window. Its implicit parameterless constructor and public setters are what
    /// XmlSerializer needs to rebuild it.
    /// </summary>
    public class ConfigQsoForwarder
    {
        /// <summary>
        /// Port to Listen
        /// </summary>
        public int listen_on_port { get; set; }
        /// <summary>
        /// Is Forward 1 Enabled
        /// </summary>
        public bool broadcast_forward_1 { get; set; }
        /// <summary>
        /// Port to Forward Port 1
        /// </summary>
        public int broadcast_forward_on_port_1 { get; set; }
        /// <summary>
        /// Address to Forward 1
        /// </summary>
        public string broadcast_forward_IPAddress_1 { get; set; }
        /// <summary>
        /// Is Forward 2 Enabled
        /// </summary>
        public bool broadcast_forward_2 { get; set; }
        /// <summary>
        /// Port to Forward 2
        /// </summary>
        public int broadcast_forward_on_port_2 { get; set; }
        /// <summary>
        /// Address to Forward 2
        /// </summary>
        public string broadcast_forward_IPAddress_2 { get; set; }

        /// <summary>
        /// Enable QRZ Forwarding
        /// </summary>
        public bool QRZ_forward { get; set; }
        /// <summary>
        /// QRZ API URL
        /// </summary>
        public string QRZ_API_URI { get; set; }
        /// <summary>
        /// Your API Key
        /// </summary>
        public string QRZ_API_KEY { get; set; }

        /// <summary>
        /// Enable ClubLog Forwarding
        /// </summary>
        public bool ClubLog_forward { get; set; }
        /// <summary>
        /// Club Log API Key
        /// </summary>
        public string ClubLog_AppPW { get; set; }
        /// <summary>
        /// Callsign on Club Log
        /// </summary>
        public string ClubLog_CallSign { get; set; }
        /// <summary>
        /// EmailAddress on Club Log
        /// </summary>
        public string ClubLog_EmailAddress { get; set; }
        /// <summary>
        /// Enable HRD Log Forwarding
        /// </summary>
        public bool HRDLog_forward { get; set; }
        /// <summary>
        /// HRD Log Upload Code
        /// </summary>
        public string HRDLog_UploadCode { get; set; }
        /// <summary>
        /// Callsign on HRD
        /// </summary>
        public string HRDLog_CallSign { get; set; }
        /// <summary>
        /// Email Address on HRD
        /// </summary>
        public string HRDLog_EmailAddress { get; set; }
        /// <summary>
        /// Enable EQSL forwarding
        /// </summary>
        public bool EQSL_forward { get; set; }
        /// <summary>
        /// EQSL User PSWD
        /// </summary>
        public string EQSL_PSWD { get; set; }
        /// <summary>
        /// EQSL Username
        /// </summary>
        public string EQSL_USER { get; set; }
        /// <summary>
        /// QSL Message
        /// </summary>
        public string EQSL_QSLMSG { get; set; }
        /// <summary>
        /// Listen on Gateway1 
        /// </summary>
        public bool listen_on_port_gateway1 { get; set; }
        /// <summary>
        /// Port on listen on Gateway1
        /// </summary>
        public int listen_on_port_gateway1_PORT { get; set; }
        /// <summary>
        /// TCP/UDP on Port gateway1
        /// </summary>
        public string listen_on_port_gateway1_Type { get; set; }
        /// <summary>
        /// Listen on Gateway2
        /// </summary>
        public bool listen_on_port_gateway2 { get; set; }
        /// <summary>
        /// Port on listen on Gateway2
        /// </summary>
        public int listen_on_port_gateway2_PORT { get; set; }
        /// <summary>
        /// TCP/UDP on Port on Gateway2 
        /// </summary>
        public string listen_on_port_gateway2_Type { get; set; }
        /// <summary>
        /// TryParse On Forward 1
        /// </summary>
        public bool TryParseOnForward1 { get; set; }
        /// <summary>
        /// Trace Log Level
        /// </summary>
        public int TraceLevel { get; set; }
    }

    /// <summary>
    /// Holds a status text in msg and, in err, whether it reports an error. The constructor sets
    /// both from its arguments, and the public fields stay writable afterwards.
    /// </summary>
    public class ConfigStatusMessage
    {
        public string msg;
        public bool err;

        public ConfigStatusMessage(string Msg, bool Error)
        {
            msg = Msg;
            err = Error;
        }
    }
}
