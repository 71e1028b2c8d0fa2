/*
 * Startup hook that sets up log4net and logs the start and the running version.
 */
using System;
using System.Windows;
using System.Reflection;
using log4net;
using log4net.Config;
using System.Windows.Controls.Primitives;

namespace QslCreator
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(App));

        protected override void OnStartup(StartupEventArgs e)
        {
            // Logging is configured from the application's config file first, so the two log calls
            // below are written.
            log4net.Config.XmlConfigurator.Configure();

            log.Info("*** Adif Extender Started");
            log.Info("*** Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString());

            base.OnStartup(e);
        }
    }
}
