using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml.Linq;
using log4net;

namespace LORVIMEX.Common.Hamradio.VersionHelpers
{
    /// <summary>
    /// Reads a published version file, in its plainest form
    /// &lt;VersionInfo&gt;&lt;Version&gt;1.2.0.0&lt;/Version&gt;&lt;/VersionInfo&gt;, and compares it
    /// with the running version.
    /// </summary>
    public class VersionChecker
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// True only when the file at url names a version above current; false when it is
        /// equal, older, or cannot be read.
        /// </summary>
        public bool IsNewerVersionAvaliableByCurrentVersion(string url, Version current)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    XDocument doc = XDocument.Parse(client.DownloadString(url));
                    XElement element = doc.Descendants().First(e => e.Name.LocalName.Equals("Version", StringComparison.OrdinalIgnoreCase));
                    return Version.Parse(element.Value.Trim()) > current;
                }
            }
            catch (Exception ex)
            {
                log.Error("Version check failed for " + url);
                log.Error(ex.Message);
                return false;
            }
        }
    }
}
