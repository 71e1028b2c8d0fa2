/*
 * Tests whether the configured SMTP host accepts connections on the configured port, reloading the
 * decrypted configuration on every call so that recently saved settings are used.
 */
using log4net;
using QSLCreator;
using LORVIMEX.NetworkLib.Hamradio.Common;
using System.Reflection;

namespace QslCreator.Common
{
    public class SMTP
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ConfigQslCreator _config;
        public bool IsSMTPPortValid()
        {
            _config = Configuration.ConfigFunctions.GetConfig(true);

            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            // int.Parse throws on empty or non-numeric port text, so that error reaches the caller
            // instead of a false result.
            if (NetWorkHelper.IsNetworkPortOpen(_config.SMTPMailHost, int.Parse(_config.SMTPMailPort)))
            {
                return true;
            }
            else
            {
                log.Error("SMTP port not valid or reacheble");
                return false;
            }
        }
    }
}
