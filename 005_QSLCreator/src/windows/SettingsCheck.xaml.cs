/*
 * Shows where the application log and the sent log are written, checks the configuration when
 * asked, and lets the user open either log or the application log's folder. The constructor puts
 * both log paths into labels. The open handlers later read those label contents back as file
 * paths. The check writes each validation message, then a list of logging appenders, into
 * LoggingBox.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using QSLCreator;
using QslCreator.Configuration;
using LORVIMEX.Common.Hamradio;


namespace QslCreator.windows
{
    /// <summary>
    /// Interaction logic for SettingsCheck.xaml
    /// </summary>
    public partial class SettingsCheck
    {
        public SettingsCheck()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because it writes to labels that only exist
            // once the XAML is loaded.
            ShowLogLocation();
        }

        private void ShowLogLocation()
        {
           
            // Show Log locations
            String LogFileName = GlobalLogging.GetLogFileName("QslCreator.App");
            loglocationpath.Content = LogFileName;

            String SentLogFileName = GlobalLogging.GetLogFileName("QslCreatorSentLog");
            Sentloglocationpath.Content = SentLogFileName;
        }

        private void CheckSettings_Click(object sender, RoutedEventArgs e)
        {
            // The validation messages are written in the order they arrive, before the appender
            // list.
            var error = ConfigFunctions.IsConfigValid();
            foreach (var msg in error.msgs)
            {
                UpdateLogText(msg);  
            }
            //
            // get list of all appender in logging, and print.
            //
            List<string> allapenders  = GlobalLogging.GetAllAppenders();
            // gen is true here, so UpdateLogText adds no OK or ERROR suffix to this heading or to
            // the appender names.
            UpdateLogText(new ConfigStatusMessage("Logging to :", false, true));
            foreach (string appender in allapenders)
            {
                UpdateLogText(new ConfigStatusMessage(appender,false,true));
            }

        }

        private void UpdateLogText( ConfigStatusMessage msg)
        {
            string ln = msg.msg;
            // For example, msg "Log path" with gen false and err true becomes "Log path - ERROR".
            // With gen true, the text is left unchanged.
            if (msg.gen==false)
            {
                if (msg.err == true)
                {
                    ln += " - ERROR";
                }
                else
                {
                    ln += " - OK";
                }
            }
           

            LoggingBox.AppendText(ln + Environment.NewLine);
            LoggingBox.Focus();
            // The caret goes to the end and the box scrolls there, so the newest line is visible.
            LoggingBox.CaretIndex = LoggingBox.Text.Length;
            LoggingBox.ScrollToEnd();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Open_Location_Click(object sender, RoutedEventArgs e)
        {
            // Only the application log's directory is opened. The sent log's folder is not.
            Process.Start(System.IO.Path.GetDirectoryName(loglocationpath.Content.ToString()));
        }

        private void Open_Log_Click(object sender, RoutedEventArgs e)
        {
            Process fileopen = new Process();
            fileopen.StartInfo = new ProcessStartInfo() { UseShellExecute = true, FileName = loglocationpath.Content.ToString() };
            fileopen.Start();
            // Not waited for: the window stays usable while the log is open; only the handle goes.
            fileopen.Dispose();
        }

        private void Open_SentLog_Click(object sender, RoutedEventArgs e)
        {
            Process fileopen = new Process();
            // This works like Open_Log_Click, but the path is taken from the sent-log label.
            fileopen.StartInfo = new ProcessStartInfo() { UseShellExecute = true, FileName = Sentloglocationpath.Content.ToString() };
            fileopen.Start();
            fileopen.Dispose();
        }
    }
}
