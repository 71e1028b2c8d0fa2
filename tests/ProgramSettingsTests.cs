/*
 * Replays the QrzLookup program's search step by step and checks that QsoForwarder's settings come
 * back unchanged after export and import. The extern alias keeps QrzLookup's configuration classes
 * apart from the same-named ones in other referenced assemblies. Search stores the credentials,
 * reads them back, logs in with the decrypted password, then looks up both the own call and the
 * target to work out distance and bearing. The settings test changes several fields, exports them,
 * overwrites them and imports the file again.
 */
extern alias QrzLookupApp;
using System.IO;
using LORVIMEX.Calc.Hamradio;
using LORVIMEX.Crypto.Hamradio;
using LORVIMEX.OnlineLogs.Hamradio.QRZ;
using QsoForwarder.Configuration;
using Xunit;
using QrzLookupConfig = QrzLookupApp::QslCreator.Configuration.ConfigFunctions;
using QrzLookupSettings = QrzLookupApp::QslCreator.Configuration.ConfigQrzLookup;

namespace Hamradio.Tests
{
    /// <summary>
    /// 002 QrzLookup's search and 004 QsoForwarder's settings, through their own code.
    /// </summary>
    public class ProgramSettingsTests
    {
        /// <summary>
        /// The calls MainWindow.doLogin, GetMyLocation, GetCallSign and ShowData make, in order.
        /// </summary>
        private static string Search(string password, string call)
        {
            // The password is stored encrypted, so reading it back below also goes through
            // Decrypt.
            QrzLookupConfig.UpdateQrzLookupConfig(new QrzLookupSettings { QrzLookupURL = "https://www.qrz.com/xml", QrzAccountName = StandIns.QrzUser, QrzAccountpw = PasswordCrypt.Crypt(password) });
            QrzLookupSettings config = QrzLookupConfig.GetQrzLookupConfig();
            string username = config.QrzAccountName;
            // Username and password are URL-encoded and joined with a semicolon into the login
            // query.
            string url = config.QrzLookupURL + "?username=" + System.Web.HttpUtility.UrlEncode(username) + ";" + "password=" + System.Web.HttpUtility.UrlEncode(PasswordCrypt.Decrypt(config.QrzAccountpw));
            var session = new QrzSession();
            var row = session.GetQrzSession(url);
            // Both a missing session row and a row without a Key field give an empty key.
            string key = row == null ? "" : session.QRZField(row, "Key");
            if (key.Length == 0)
            {
                return "Login Failed - Check Settings";
            }
            // The account's own call supplies the start point for distance and bearing, and its
            // success is not checked.
            QrzRecord me = session.GetRecord(key, username);
            QrzRecord found = session.GetRecord(key, call);
            if (!found.Success)
            {
                return "Not Found";
            }
            double dist = LocationCalc.CalcDistance(new Coordinates(me.latDbl, me.lonDbl), new Coordinates(found.latDbl, found.lonDbl));
            int bearing = LocationCalc.CalcBearing(new Coordinates(me.latDbl, me.lonDbl), new Coordinates(found.latDbl, found.lonDbl));
            // The "0" format rounds the distance to whole kilometres, and the bearing is already
            // an int.
            return found.fName + " " + found.lName + ": " + dist.ToString("0") + " km / " + bearing.ToString() + " Deg";
        }

        [Fact]
        public void QrzLookupFindsACallWithDistanceAndBearingFromTheOwnStation()
        {
            Assert.Equal("Hiram Maxim: 6231 km / 296 Deg", Search(StandIns.QrzPassword, "W1AW"));
            Assert.Equal("Not Found", Search(StandIns.QrzPassword, "ZZ9ZZZ"));
            Assert.Equal("Login Failed - Check Settings", Search("wrong", "W1AW"));
        }

        [Fact]
        public void QsoForwarderSettingsSurviveExportAndImport()
        {
            ConfigQsoForwarder config = ConfigFunctions.GetConfig();
            config.listen_on_port = 12060;
            config.broadcast_forward_1 = true;
            config.broadcast_forward_IPAddress_1 = "localhost";
            config.QRZ_API_KEY = "key-1";
            config.listen_on_port_gateway2_Type = "TCP";
            config.TraceLevel = 2;
            // UpdateConfig reports success with the text Config Updated.
            Assert.Equal("Config Updated", ConfigFunctions.UpdateConfig(config));

            string file = Path.Combine(StandIns.NewTempFolder(), "settings.qslforward_config");
            ConfigFunctions.ExportSettings(file);
            // Saving other values first shows that the import below, not leftover state, restores
            // the settings.
            ConfigFunctions.UpdateConfig(new ConfigQsoForwarder { listen_on_port = 1, QRZ_API_KEY = "other" });
            Assert.Equal(1, ConfigFunctions.GetConfig().listen_on_port);

            // ImportSettings only returns the settings, and UpdateConfig must be called to apply
            // them.
            ConfigFunctions.UpdateConfig(ConfigFunctions.ImportSettings(file));
            ConfigQsoForwarder restored = ConfigFunctions.GetConfig();
            Assert.Equal(12060, restored.listen_on_port);
            Assert.True(restored.broadcast_forward_1);
            Assert.Equal("localhost", restored.broadcast_forward_IPAddress_1);
            Assert.Equal("key-1", restored.QRZ_API_KEY);
            Assert.Equal("TCP", restored.listen_on_port_gateway2_Type);
            Assert.Equal(2, restored.TraceLevel);
        }
    }
}
