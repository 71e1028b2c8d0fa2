/*
 * Lets the user view and edit the stored forwarding settings and export or import them as files.
 * The constructor loads a snapshot through ConfigFunctions.GetConfig into _Config, and ShowConfig
 * copies it into the controls. Save builds a config from a fresh snapshot plus the control values
 * and hands it to UpdateConfig. Export saves first because ExportSettings writes what is stored;
 * Import applies the file, then reloads and redisplays the stored values.
 */
using log4net;
using log4net.Appender;
using System.Windows.Controls;
using System.Windows;
using System;
using QsoForwarder.Configuration;

namespace QsoForwarder.windows
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Last snapshot shown in the form. It is replaced in the constructor and after an import,
        /// and SaveConfig reads it only for the fallback trace level.
        /// </summary>
        private ConfigQsoForwarder _Config = new ConfigQsoForwarder();

        public SettingsWindow()
        {
            InitializeComponent();
            _Config = ConfigFunctions.GetConfig();
            ShowConfig();
        }

        /// <summary>
        /// Gateway settings have no control in this form and are not displayed.
        /// </summary>
        private void ShowConfig()
        {
            listen_port.Text = _Config.listen_on_port.ToString();
            QRZEnabled.IsChecked = _Config.QRZ_forward;
            QRZAPIURL.Text = _Config.QRZ_API_URI;
            QRZAPIKEY.Text = _Config.QRZ_API_KEY;
            forward1.IsChecked = _Config.broadcast_forward_1;
            forward1port1.Text = _Config.broadcast_forward_on_port_1.ToString();
            forward1address1.Text = _Config.broadcast_forward_IPAddress_1;
            forward2.IsChecked = _Config.broadcast_forward_2;
            forward1port2.Text = _Config.broadcast_forward_on_port_2.ToString();
            forward1address2.Text = _Config.broadcast_forward_IPAddress_2;
            ClubLog_forward.IsChecked = _Config.ClubLog_forward;
            ClubLog_EmailAddress.Text = _Config.ClubLog_EmailAddress;
            ClubLog_CallSign.Text = _Config.ClubLog_CallSign;
            ClubLog_API_KEY.Text = _Config.ClubLog_AppPW;
            HRDLog_forward.IsChecked = _Config.HRDLog_forward;
            HRDLog_EmailAddress.Text = _Config.HRDLog_EmailAddress;
            HRDLog_CallSign.Text = _Config.HRDLog_CallSign;
            HRDLog_UploadCode.Text = _Config.HRDLog_UploadCode;
            EQSL_forward.IsChecked = _Config.EQSL_forward;
            EQSL_PSWD.Text = _Config.EQSL_PSWD;
            EQSL_USER.Text = _Config.EQSL_USER;
            EQSL_QSLMSG.Text = _Config.EQSL_QSLMSG;
            forward1Parse.IsChecked = _Config.TryParseOnForward1;
            traceLevel.SelectedValue = _Config.TraceLevel.ToString();
        }

        /// <summary>
        /// Closes the window even if saving failed, since SaveConfig logs errors instead of
        /// reporting them.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            SaveConfig();
            Close();
        }

        /// <summary>
        /// Any exception stops the method before UpdateConfig runs, so nothing is stored. This
        /// includes a checkbox whose IsChecked is null, because casting that to bool throws
        /// InvalidOperationException.
        /// </summary>
        private void SaveConfig()
        {
            try
            {
                // Read before the config is built. With no item selected (a stored level other
                // than 0, 1 or 2) the loaded level is kept.
                string tracelevel = ((ComboBoxItem)traceLevel.SelectedItem)?.Uid ?? _Config.TraceLevel.ToString();
                // Starts from the stored values, so those the form does not show (the gateways)
                // are kept.
                ConfigQsoForwarder newConfig = ConfigFunctions.GetConfig();
                // Port fields go through ConvertStringToInt, so a blank or non-numeric port is
                // stored as 0 rather than rejected.
                newConfig.listen_on_port = ConvertStringToInt(listen_port.Text);
                newConfig.QRZ_forward = (bool)QRZEnabled.IsChecked;
                newConfig.QRZ_API_KEY = QRZAPIKEY.Text;
                newConfig.QRZ_API_URI = QRZAPIURL.Text;
                newConfig.broadcast_forward_1 = (bool)forward1.IsChecked;
                newConfig.broadcast_forward_on_port_1 = ConvertStringToInt(forward1port1.Text);
                newConfig.broadcast_forward_IPAddress_1 = forward1address1.Text;
                newConfig.broadcast_forward_2 = (bool)forward2.IsChecked;
                newConfig.broadcast_forward_on_port_2 = ConvertStringToInt(forward1port2.Text);
                newConfig.broadcast_forward_IPAddress_2 = forward1address2.Text;
                newConfig.ClubLog_forward = (bool)ClubLog_forward.IsChecked;
                newConfig.ClubLog_EmailAddress = ClubLog_EmailAddress.Text;
                newConfig.ClubLog_CallSign = ClubLog_CallSign.Text;
                newConfig.ClubLog_AppPW = ClubLog_API_KEY.Text;
                newConfig.HRDLog_forward = (bool)HRDLog_forward.IsChecked;
                newConfig.HRDLog_EmailAddress = HRDLog_EmailAddress.Text;
                newConfig.HRDLog_CallSign = HRDLog_CallSign.Text;
                newConfig.HRDLog_UploadCode = HRDLog_UploadCode.Text;
                newConfig.EQSL_forward = (bool)EQSL_forward.IsChecked;
                newConfig.EQSL_PSWD = EQSL_PSWD.Text;
                newConfig.EQSL_USER = EQSL_USER.Text;
                newConfig.EQSL_QSLMSG = EQSL_QSLMSG.Text;
                newConfig.TryParseOnForward1 = (bool)forward1Parse.IsChecked;
                // The stored level comes from the selected item's Uid text, and a Uid that is not
                // a number stores 0.
                newConfig.TraceLevel = ConvertStringToInt(tracelevel);
                ConfigFunctions.UpdateConfig(newConfig);
            }
            catch (Exception exc)
            {
                log.Error("Exception in SaveConfig");
                log.Error(exc.Message);
                log.Error(exc.StackTrace);
            }
        }

        /// <summary>
        /// Returns the parsed value, or 0 when parsing fails: "2237" and " 2237 " give 2237, while
        /// "", "abc" or "99999999999" (beyond int range) give 0. No range check is made, so "70000"
        /// comes back unchanged.
        /// </summary>
        public int ConvertStringToInt(string intString)
        {
            int outputInt;
            if (!(int.TryParse(intString, out outputInt))) { outputInt = 0; };
            return outputInt;
        }

        /// <summary>
        /// Saves the form first so the exported file matches what is on screen; that save happens
        /// even when the file dialog is then cancelled.
        /// </summary>
        private void ExportSettings_Click(object sender, RoutedEventArgs e)
        {
            SaveConfig();
            string chosenFile = ChooseConfigFile(true, "");
            if (chosenFile != null)
            {
                ConfigFunctions.ExportSettings(chosenFile);
            }
        }

        /// <summary>
        /// UpdateConfig writes every imported property, including the gateway settings this form
        /// never shows. Any element missing from the file overwrites its setting with a default
        /// such as 0, false or null. If reading the file throws, UpdateConfig is not reached and
        /// the stored settings stay unchanged.
        /// </summary>
        private void ImportSettings_Click(object sender, RoutedEventArgs e)
        {
            string chosenFile = ChooseConfigFile(false, "");
            if (chosenFile != null)
            {
                ConfigFunctions.UpdateConfig(ConfigFunctions.ImportSettings(chosenFile));
                // Reloads from the store rather than displaying the imported object, so the form
                // reflects the store's current values.
                _Config = ConfigFunctions.GetConfig();
                ShowConfig();
            }
        }

        private void About_Button_Click(object sender, RoutedEventArgs e)
        {
            // Owned by the main window and shown modally, so this handler waits until About is
            // closed.
            About about = new About
            {
                Owner = Application.Current.MainWindow
            };
            about.ShowDialog();
        }

        /// <summary>
        /// Uses a save dialog when saving and an open dialog otherwise, both limited to one file,
        /// so the result is a single path string, or null when the dialog is cancelled.
        /// </summary>
        public static string ChooseConfigFile(bool saving, string SpecificPath)
        {
            string filename = null;
            if (saving)
            {
                filename = (string)ChooseFile("Config Files (*.qslforward_config)|*.qslforward_config", false, true, SpecificPath);
            }
            else
            {
                filename = (string)ChooseFile("Config Files (*.qslforward_config)|*.qslforward_config", false, false, SpecificPath);
            }
            return filename;
        }

        /// <summary>
        /// Returns FileNames as an array when multi is true and FileName otherwise, so callers must
        /// cast to match the multi they passed. Any dialog result other than true, including null,
        /// returns null. Multiselect is only set on the open dialog.
        /// </summary>
        public static object ChooseFile(string filter, Boolean multi, Boolean toSave, string SpecificPath)
        {
            Microsoft.Win32.FileDialog fd;
            if (toSave)
            {
                fd = new Microsoft.Win32.SaveFileDialog()
                {
                    Filter = filter,
                    FilterIndex = 1,
                    InitialDirectory = SpecificPath
                };
            }
            else
            {
                fd = new Microsoft.Win32.OpenFileDialog()
                {
                    Filter = filter,
                    FilterIndex = 1,
                    Multiselect = multi,
                    InitialDirectory = SpecificPath
                };
            }
            bool? result = fd.ShowDialog();
            if (result == true) { if (multi) { return fd.FileNames; } else { return fd.FileName; } }
            return null;
        }
    }
}
