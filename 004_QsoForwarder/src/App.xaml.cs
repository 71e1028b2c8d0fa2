using System.Reflection;
using System.Windows;

namespace QsoForwarder
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(App));

        protected override void OnStartup(StartupEventArgs e)
        {
            // Logging is configured before the first log call so the startup lines are written.
            log4net.Config.XmlConfigurator.Configure();
            log.Info("*** QsoForwarder Started");
            log.Info("*** Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
            base.OnStartup(e);
        }
    }
}
