/*
 * A WPF main window where the user picks a source and a target ADIF file, ticks which fields to
 * update, and starts processing on a worker thread. The constructor restores the window position,
 * loads the configuration and shows the last used paths. Each accepted path choice is saved back
 * to the configuration at once. Messages raised by ProcessAdif arrive on the worker thread, and
 * UpdateLogText marshals them to the UI thread before appending them to the log box.
 */
using AdifExtender.Configuration;

using AdifExtender.Process;
using static AdifExtender.Process.ProcessObjects;

using log4net;

using LORVIMEX.Common.Hamradio;
using LORVIMEX.Common.Hamradio.Windows;



using System;


using System.Reflection;

using System.Threading;

using System.Windows;
using System.Windows.Controls;

namespace AdifExtender.Windows
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Starting folder passed to both file choosers.
        /// </summary>
        private readonly string SpecificPath = @"c:\";
        /// <summary>
        /// The same name is used for saving the bounds on close and reading them at start, so the
        /// two must match.
        /// </summary>
        private readonly string filename = "MainWindow_Persitance.config";
        private readonly WindowRestore winr = new WindowRestore();

        public MainWindow()
        {
            InitializeComponent();
            WindowStartPosition();
            // The configuration is loaded after InitializeComponent and before
            // SetSourceTargetToLastUsed, which reads _config and writes into the labels.
            _config = ConfigFunctions.GetConfig(true);
            SetSourceTargetToLastUsed();
        }
        
        private void SetSourceTargetToLastUsed()
        {
            SelectedtargetPath.Content = "";
            SelectedSourcePath.Content = "";
            // An empty stored target leaves the label as "", which StartProcessBtn_Click treats as
            // not selected.
            if(!_config.AdifTarget.Equals(""))
            {
                SelectedtargetPath.Content = _config.AdifTarget;
            }
            SelectedSourcePath.Content = _config.AdifSource;
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // RestoreBounds holds the normal position even when the window is maximized or
            // minimized, so that position is what gets persisted.
            winr.Window_Closing(filename, this.RestoreBounds);
        }
        private void Settings_Button_Click(object sender, RoutedEventArgs e)
        {
            Settings set = new Settings();
            // Reloads the configuration when the dialog closes, so a later UpdateConfig call does
            // not write back stale settings.
            set.Closed += SettingsForm_FormClosed;
            set.Owner = Application.Current.MainWindow;
            try
            {
                // Exceptions from the dialog are logged and swallowed, and the main window stays
                // open.
                set.ShowDialog();
            }
            catch (Exception ex)
            {
                log.Error("Exception in Settings_Button_Click");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }
        }

        private void SettingsForm_FormClosed(object sender, EventArgs e)
        {
            _config = ConfigFunctions.GetConfig(true);
        }

        private void About_Button_Click(object sender, RoutedEventArgs e)
        {
            About adif = new About
            {
                Owner = Application.Current.MainWindow
            };
            adif.ShowDialog();
        }

        private void SelectTarget_Click(object sender, RoutedEventArgs e)
        {
            string FilePath = (string)CommonFileOperations.ChooseFile("Adif File (*.adi)|*.adi", false, true, SpecificPath, true);

            // A null result leaves the labels and the configuration unchanged.
            if (FilePath != null)
            {
                // The chosen path is compared with the source label. If they match, the target is
                // cleared after the user acknowledges the message, and nothing is saved.
                if(FilePath.Equals(SelectedSourcePath.Content))
                {
                    if (MessageBox.Show("Source and Target file cannot be the same", "Target", MessageBoxButton.OK, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                    {
                        SelectedtargetPath.Content = "";
                    }
                }
                else
                {
                    SelectedtargetPath.Content = FilePath;
                    _config.AdifTarget = FilePath;
                    ConfigFunctions.UpdateConfig(_config);
                }
            }
        }

        private void SelectSource_Click(object sender, RoutedEventArgs e)
        {
            string FilePath = (string)CommonFileOperations.ChooseFile("Adif File (*.adi)|*.adi", false, false, SpecificPath, true);

            if (FilePath != null)
            {
                // This mirrors the target check: a source equal to the current target clears the
                // source label and is not saved.
                if (FilePath.Equals(SelectedtargetPath.Content))
                {
                    if (MessageBox.Show("Source and Target file cannot be the same", "Source", MessageBoxButton.OK, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                    {
                        SelectedSourcePath.Content = "";
                    }
                }
                else
                {
                    SelectedSourcePath.Content = FilePath;
                    _config.AdifSource = FilePath;
                    ConfigFunctions.UpdateConfig(_config);
                }
            }
        }
        

        private void WindowStartPosition()
        {
            // Only Left and Top are applied from the saved bounds, so the size comes from the
            // XAML.
            var FormPosition = winr.Window_BoundsSave(filename);
            this.Left = FormPosition.Left;
            this.Top = FormPosition.Top;
        }

        private void Exitmenubtn_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
        private void StartProcessBtn_Click(object sender, RoutedEventArgs e)
        {
            // An empty label means no path is chosen. Example: with no target, the log shows
            // "Select Source & target  - ERROR".
            if (SelectedSourcePath.Content.Equals("") || SelectedtargetPath.Content.Equals(""))
            {
                UpdateLogText(new ConfigStatusMessage("Select Source & target ",true));
            }
            else
            {
                var ProcAdif = new ProcessAdif();

                // The handler is attached before the thread starts, so no early message is missed.
                ProcAdif.OnMessageReceived += Db_OnMessageReceived;

                // The settings are captured on the UI thread, so the worker never reads controls.
                ProcessObject toProcessConfig = new ProcessObject
                {
                    SourcePath = SelectedSourcePath.Content.ToString(),
                    TargetPath = SelectedtargetPath.Content.ToString(),
                    Update_Name = (bool)NameChk.IsChecked,
                    Update_eMail = (bool)eMailChk.IsChecked,
                    Update_Adress = (bool)AddressChk.IsChecked,
                    Update_CQZGridITUChk = (bool)CQZGridITUChk.IsChecked,
                    Update_LatLonCheck = (bool)LatLonCheck.IsChecked,
                    ProcessingError = false
                };
                // Processing runs off the UI thread so the window stays responsive. The apartment
                // state has to be set before Start.
                var t = new Thread(() =>
                {
                    ProcAdif.DoProcess(toProcessConfig);
                });
                t.SetApartmentState(ApartmentState.STA);
                t.Start();

            }

        }


        private void Db_OnMessageReceived(object sender, EventArgs e)
        {
            LogEventArgs args = (LogEventArgs)e;
            // Messages from processing are always shown as non-error.
            UpdateLogText(new ConfigStatusMessage(args.Data, false));
        }

        private delegate void ObjectDelegate(Object obj);
        private ConfigAdifExtender _config;

        /// <summary>
        /// When called from another thread, the method re-enters itself through Dispatcher.Invoke,
        /// which blocks until the UI thread runs the else branch. Example: a worker message "Done"
        /// is appended as "Done" plus a newline.
        /// </summary>
        private void UpdateLogText(Object obj)
        {
            if (!Dispatcher.CheckAccess())
            {
                ObjectDelegate ud = UpdateLogText;
                Dispatcher.Invoke(ud, new Object[] { obj });
            }
            else
            {
                var msg = (ConfigStatusMessage)obj;
                string message = msg.msg;
                if(msg.err)
                {
                    message = $"{message} - ERROR";
                }
                LoggingBox.AppendText(message + Environment.NewLine);
                // Focusing the box and moving the caret and scroll to the end keep the newest line
                // visible.
                LoggingBox.Focus();
                LoggingBox.CaretIndex = LoggingBox.Text.Length;
                LoggingBox.ScrollToEnd();
                                
            }
        }
    }
}
