/*
 * Runs the ADIF workflow window. The user picks a source and a target ADIF file, and their paths
 * are saved to the configuration and restored at the next start. The source is then analyzed, the
 * rows are extended through ExtentWithQrzData, QSOs are selected and QSLs are created. Each long
 * step runs a fresh ProcessAdif on its own STA thread against the static ToProcessConfig and
 * reports back through Adif_OnMessageReceived, which moves counts and log lines onto the UI
 * thread. The flags Analyzed, TargetSet and DoExport feed ExecuteScreenLogic, so processing,
 * selection and QSL creation stay disabled until an analysis has finished.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using log4net;
using log4net.Config;
using Color = System.Windows.Media.Color;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using LORVIMEX.Common.Hamradio;
using QslCreator.Adif;
using static QslCreator.Common.EventObject;
using QslCreator.Configuration;


using QSLCreator;

namespace QslCreator.windows
{
    public partial class AdifControls
    {

        /// <summary>
        /// Reloaded when the settings window closes, so DebugMode and the saved paths follow any
        /// edits there; written back through UpdateConfig whenever a source or target is accepted.
        /// </summary>
        private QSLCreator.ConfigQslCreator _config;
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Starting folder passed to both file choosers in this window.
        /// </summary>
        readonly string SpecificPath = "c:\\";
        /// <summary>
        /// Becomes true only inside the analysis thread after DoProcess returns, and drops back to
        /// false whenever a new source is picked or a new analysis starts.
        /// </summary>
        private bool Analyzed = false;
        /// <summary>
        /// True while the target label shows a non-empty path; QSL creation needs it only while
        /// DoExport is on.
        /// </summary>
        private bool TargetSet = false;
        /// <summary>
        /// Mirrors the export checkbox through EnableExport_Checked and EnableExport_Unchecked.
        /// </summary>
        private bool DoExport = true;


        /// <summary>
        /// Static, so the analysis thread, the later worker threads and the counters all read the
        /// same rows; each analysis replaces it with a new instance.
        /// </summary>
        public static ProcessObject ToProcessConfig = new ProcessObject();

        /// <summary>
        /// The config is loaded before anything reads _config. ExecuteScreenLogic first runs with
        /// Analyzed false, so the workflow buttons start disabled even after a saved target sets
        /// TargetSet.
        /// </summary>
        public AdifControls()
        {
            XmlConfigurator.Configure();
            InitializeComponent();
            _config = ConfigFunctions.GetConfig(true);
            UpdateLogText(new ConfigStatusMessage("Start Application", false, true));
            ExecuteScreenLogic();
            Analyzed = false;
            TargetSet = false;
            DoExport = true;
            //set Source and Target to the last used
            SetSourceTargetToLastUsed();
        }

        private void SetSourceTargetToLastUsed()
        {
            SelectedtargetPath.Content = "";
            SelectedSourcePath.Content = "";
            // An empty saved target leaves the label blank and TargetSet false, while the saved
            // source is shown whatever its value.
            if (!_config.AdifTarget.Equals(""))
            {
                SelectedtargetPath.Content = _config.AdifTarget;
                TargetSet = true;
            }
            SelectedSourcePath.Content = _config.AdifSource;
        }

        private void Exit_Button_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void About_Button_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new About {Owner = Application.Current.MainWindow};
            dialog.ShowDialog();
        }

        private void SelectTarget_Click(object sender, RoutedEventArgs e)
        {
            string filePath = CommonFileOperations.ChooseFile("Adif File (*.adi)|*.adi", false, true,  SpecificPath, true);
            // A null path from the chooser leaves labels, config and flags unchanged.
            if (filePath != null)
            {
                //check if target = source, that's not allowed
                if (filePath.Equals(SelectedSourcePath.Content))
                {
                    // OK is the only button, so a clash always blanks the target label, while the
                    // saved AdifTarget keeps its earlier value.
                    if (MessageBox.Show("Source and Target file cannot be the same", "Target", MessageBoxButton.OK, MessageBoxImage.Asterisk).Equals(MessageBoxResult.OK))
                    {
                        SelectedtargetPath.Content = "";
                    }
                }
                else
                {
                    SelectedtargetPath.Content = filePath;
                    //set target Source
                    _config.AdifTarget = filePath;
                    ConfigFunctions.UpdateConfig(_config);
                }
                // Derived from the label rather than from filePath, so a rejected pick also clears
                // TargetSet.
                TargetSet = !SelectedtargetPath.Content.Equals("");
                ExecuteScreenLogic();
            }
        }

        private void SelectSource_Click(object sender, RoutedEventArgs e)
        {
            string filePath = CommonFileOperations.ChooseFile("Adif File (*.adi)|*.adi", false, false,SpecificPath, true);
            if (filePath != null)
            {
                //check if target = source, that's not allowed
                if (filePath.Equals(SelectedtargetPath.Content))
                {
                    if (MessageBox.Show("Source and Target file cannot be the same", "Source", MessageBoxButton.OK, MessageBoxImage.Asterisk).Equals(MessageBoxResult.OK))
                    {
                        SelectedSourcePath.Content = "";
                    }
                }
                else
                {
                    SelectedSourcePath.Content = filePath;
                    //set Input Source
                    _config.AdifSource = filePath;
                    ConfigFunctions.UpdateConfig(_config);
                }

                // Runs even when the pick was rejected. Dropping the rows and clearing Analyzed
                // forces a fresh analysis before anything can be processed, and the counters fall
                // back to 0.
                ToProcessConfig.AdifRowsContainers = null;
                UpdateValueCount(null);
                Analyzed = false;
                ExecuteScreenLogic();
            }
        }

        private void AnalyzeAdifBtn_Click(object sender, RoutedEventArgs e)
        {
            // Without a source, only a log line is written and the buttons stay disabled.
            if (!SelectedSourcePath.Content.Equals(""))
            {
               var ProcAdif = new ProcessAdif();
               ProcAdif.OnMessageReceived += Adif_OnMessageReceived;

                // A fresh ProcessObject keeps rows from an earlier analysis out of this run; the
                // target path may still be empty here.
                ToProcessConfig = new ProcessObject();
                ToProcessConfig.SourcePath = SelectedSourcePath.Content.ToString();
                ToProcessConfig.TargetPath = SelectedtargetPath.Content.ToString();
                ToProcessConfig.AdifRowsContainers = new List<AdifRowModel>();
                
                // DoProcess fills the rows off the UI thread. The button refresh goes through
                // Dispatcher.Invoke because WPF controls may only be touched on their own thread.
                var t = new Thread(() =>
                {
                    ProcAdif.DoProcess(ToProcessConfig);
                    Analyzed = true;
                    Dispatcher.Invoke(() => ExecuteScreenLogic());
                });

                // The apartment state has to be set before Start; the same applies to every worker
                // thread in this class.
                t.SetApartmentState(ApartmentState.STA);

                t.Start();

                // Set by the thread once the rows are read, so Process, Select and Create QSLs
                // stay off while it fills them.
                Analyzed = false;
            }
            else
            {
                UpdateLogText(new ConfigStatusMessage("Select Source & target ", true, true));
                Analyzed = false;
            }
            // Runs right after the thread starts, so the workflow buttons are disabled until the
            // thread's own refresh enables them again.
            ExecuteScreenLogic();
        }

       /// <summary>
       /// Starts ExtentWithQrzData on the rows from the last analysis; the button is only enabled
       /// when Analyzed is true. Progress arrives through Adif_OnMessageReceived.
       /// </summary>
       private void ProcessAdif_Click(object sender, RoutedEventArgs e)
       {
           var ProcAdif = new ProcessAdif();
           ProcAdif.OnMessageReceived += Adif_OnMessageReceived;

           var t = new Thread(() =>
           {
               ProcAdif.ExtentWithQrzData(ToProcessConfig);
           });

           t.SetApartmentState(ApartmentState.STA);

           t.Start();
       }
       private void CreateQSL_Click(object sender, RoutedEventArgs e)
        {
            if (_config.DebugMode) { log.Info(MethodBase.GetCurrentMethod().Name); }
            // Cancelling the prompt starts nothing.
            if (MessageBox.Show("Do you want to start processing", "QSLs", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk).Equals(MessageBoxResult.OK))
            {
                ProcessAdif ProcAdif = new ProcessAdif();
                ProcAdif.OnMessageReceived += Adif_OnMessageReceived;
                // The checkbox is read here on the UI thread, because the worker thread cannot
                // access WPF controls.
                var use_smtp = EnableSMTP.IsChecked.Value;
                var t = new Thread(() => { ProcAdif.CreateQsls(ToProcessConfig, use_smtp); });
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
            }
        }

        //settings screen
        private void Settings_Button_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SettingsWindow();
            // The Closed handler reloads the config so later reads of _config see the saved
            // settings.
            dialog.Closed += SettingsForm_FormClosed;
            dialog.Owner = Application.Current.MainWindow;
            // Exceptions from the dialog are logged and swallowed, so the main window stays open.
            try
            {
                dialog.ShowDialog();
            }
            catch (Exception a)
            {
                log.Error("Exception in Settings_Button_Click");
                log.Error(a.Message);
                log.Error(a.StackTrace);

            }
        }

         void SettingsForm_FormClosed(object sender, EventArgs e)
        {
            _config = ConfigFunctions.GetConfig(true);
            ExecuteScreenLogic();
        }

        /// <summary>
        /// Example: with Analyzed true, TargetSet false and DoExport true, Process and Select are
        /// enabled but Create QSLs is not; unchecking export enables Create QSLs and disables
        /// target selection.
        /// </summary>
        private void ExecuteScreenLogic()
            {
                ProcessAdif.IsEnabled = Analyzed;
                if(DoExport)
                {
                    SendQSLAdif.IsEnabled = (Analyzed && TargetSet);
                }
                else
                {
                    SendQSLAdif.IsEnabled = Analyzed;
                }
                
                SelectQSOs.IsEnabled = Analyzed;
                SelectTarget.IsEnabled = DoExport;
            }


        /// <summary>
        /// Called from worker threads and from the selection window. Every message ends up as a log
        /// line, and only "ERROR" gets the error suffix. "CHECK LOG" and "SELECTED" refresh the
        /// counters. "SENT" while exporting starts the ADIF export on another thread, which reports
        /// back through this same handler.
        /// </summary>
        private void Adif_OnMessageReceived(object sender, EventArgs e)
        {
            LogEventArgs Args = (LogEventArgs)e;
            bool err = false;
            if(Args.EventText.Equals("PROCESSED"))
            {
                UpdateValueCount(Args);
            }
            if (Args.EventText.Equals("UPDATED"))
            {
                UpdateValueCount(Args);
            }
            if (Args.EventText.Equals("CHECK LOG"))
            {
               UpdateValueCount(null);
            }

            if (Args.EventText.Equals("QSL DONE"))
            {
                UpdateValueCount(Args);
            }
            if (Args.EventText.Equals("ERROR"))
            {
               err = true;
            }
            if (Args.EventText.Equals("SELECTED"))
            {
                UpdateValueCount(null);
            }
            if(Args.EventText.Equals("SENT") && DoExport)
            {
                WriteResults();
            }
            UpdateLogText(new ConfigStatusMessage(Args.Data, err, false));
        }

        /// <summary>
        /// Uses a new ProcessAdif on its own thread so the handler that called it returns at once.
        /// </summary>
        private void WriteResults()
        {
            var ProcAdif = new ProcessAdif();
            ProcAdif.OnMessageReceived += Adif_OnMessageReceived;

            var t = new Thread(() => { ProcAdif.WriteAdifExport(ToProcessConfig); });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
        }

        private delegate void ObjectDelegate(object obj);

        /// <summary>
        /// A row counts as unknown when its EMAIL is null; an empty string still counts as known.
        /// </summary>
        private static Predicate<AdifRowModel> EMailAddressIsNull()
        {
            return con => con.row.EMAIL == null;
        }

        private static Predicate<AdifRowModel> SelectedQSO()
        {
            return con => con.Selected;
        }

        /// <summary>
        /// From a worker thread it re-invokes itself on the UI thread, and Dispatcher.Invoke blocks
        /// the worker until the labels are updated. Example: 10 rows, 3 with null EMAIL and 4
        /// selected show Total 10, Unknown 3 and "4 Selected"; null rows show 0, 0 and "0
        /// Selected".
        /// </summary>
        private void UpdateValueCount(object obj)
        {
            if (_config.DebugMode) { log.Info(MethodBase.GetCurrentMethod().Name); }
            string value = "0";
            string selected = "0";

            if (!Dispatcher.CheckAccess()) // Ask, if invoke is requerid
            {
                ObjectDelegate d = UpdateValueCount;
                Dispatcher.Invoke(d, obj);
            }
            else
            {
                if (ToProcessConfig.AdifRowsContainers != null)
                {
                    //Analyze banner
                    value = ToProcessConfig.AdifRowsContainers.Count.ToString();

                    TotalField.Content = value;

                    //look for email addresses
                    List<AdifRowModel> noMatch = ToProcessConfig.AdifRowsContainers.FindAll(EMailAddressIsNull());
                    UnknownField.Content = noMatch.Count.ToString();
                }
                else
                {
                    TotalField.Content = "0";
                    UnknownField.Content = "0";
                }

                if (ToProcessConfig.AdifRowsContainers != null)
                {
                    selected = ToProcessConfig.AdifRowsContainers.FindAll(SelectedQSO()).Count.ToString();
                }
                SelectQSOs.Content = selected + " Selected";
            }
        }

        /// <summary>
        /// Uses the same self-marshalling as UpdateValueCount. The object must be a
        /// ConfigStatusMessage; a failed cast or a UI error is logged, not thrown.
        /// </summary>
        private void UpdateLogText(object obj)
        {
            if (!Dispatcher.CheckAccess()) // Ask, if invoke is requerid
            {
                ObjectDelegate d = UpdateLogText;
                Dispatcher.Invoke(d, obj);
            }
            else
                try
                {
                    var ss = (ConfigStatusMessage) obj;

                    //Log Window logic
                    string txt = ss.msg;
                    if (ss.err)
                    {
                        txt = txt + " - ERROR";
                    }
                    LoggingBox.AppendText(txt + Environment.NewLine);
                    LoggingBox.Focus();
                    // Moving the caret to the end and scrolling keeps the newest line in view.
                    LoggingBox.CaretIndex = LoggingBox.Text.Length;
                    LoggingBox.ScrollToEnd();

                }
                catch (Exception e)
                {
                    log.Error("Exception on UpdateLogText");
                    log.Error(e.Message);
                    log.Error(e.StackTrace);
                }
        }

        private void SelectQSOs_Click(object sender, RoutedEventArgs e)
        {
            // Modeless window whose messages go through the same handler, so a "SELECTED" message
            // refreshes the selected count.
            var selectForm = new QsoSelectWindow(this);
            selectForm.OnMessageReceived += Adif_OnMessageReceived;
            selectForm.Show();
        }

        /// <summary>
        /// Turning export off drops the target requirement for QSL creation and locks target
        /// selection.
        /// </summary>
        private void EnableExport_Unchecked(object sender, RoutedEventArgs e)
        {
            DoExport = false;
            ExecuteScreenLogic();
        }

        private void EnableExport_Checked(object sender, RoutedEventArgs e)
        {
            DoExport = true;
            ExecuteScreenLogic();
        }
    }
}
