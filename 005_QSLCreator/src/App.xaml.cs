/*
 * Starts the WPF application: the UI thread gets the invariant culture, log4net reads its settings
 * from the application configuration, and the start and the assembly version are logged before
 * normal WPF startup runs. Afterwards the path of every rolling log file attached to the listed
 * appenders is written to the log.
 */
using System;
using System.Windows;
using System.Globalization;
using System.Threading;
using System.Reflection;

using System.IO;
using log4net;
using log4net.Config;

using QslCreator.Configuration;

namespace QslCreator
{
  /// <summary>
  /// Interaction logic for App.xaml
  /// </summary>
  public partial class App : Application
  {
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    protected override void OnStartup(StartupEventArgs e)
    {
      Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
      Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
      log4net.Config.XmlConfigurator.Configure();
      log.Info("*** QslCreator Started");
      log.Info("*** Version " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
      base.OnStartup(e);
      GetAllAppenders();
    }

    private void GetAllAppenders()
    {
      // The cast needs the first current logger to be a log4net Hierarchy logger; its Parent is
      // the logger whose appenders are listed.
      log4net.Repository.Hierarchy.Logger root = (log4net.Repository.Hierarchy.Logger)log.Logger.Repository.GetCurrentLoggers()[0];
      var appenders = root.Parent.Appenders;
      foreach (var appender in appenders)
      {
        var type = appender.GetType();
        if (type == typeof(log4net.Appender.RollingFileAppender))
        {
          log4net.Appender.RollingFileAppender rofile = (log4net.Appender.RollingFileAppender)appender;
          log.Info("Logfile");
          log.Info(rofile.File);
        }
      }
    }
  }
}
