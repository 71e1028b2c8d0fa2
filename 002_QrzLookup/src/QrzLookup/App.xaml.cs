/*
 * Configures log4net from the application's XML configuration before anything is logged, records
 * the start and the assembly version, then hands over to the normal WPF startup.
 */
using System;
using System.Reflection;
using System.Windows;

namespace QrzLookup
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(App));

        protected override void OnStartup(StartupEventArgs e)
        {
            log4net.Config.XmlConfigurator.Configure();
            log.Info("*** QrzLookup Started");
            log.Info("*** Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
            base.OnStartup(e);
        }
    }
}
