/*
 * Edits the program's stored configuration through a WPF window. The constructor loads the
 * configuration into _config, ShowValues copies it into the controls, and ExecuteScreenLogic
 * shows, hides, enables or disables controls based on the logging system and the check boxes.
 * SaveValues tidies a few text fields, builds a fresh ConfigQslCreator from every control, hands
 * it to ConfigFunctions.UpdateConfig and then reloads _config from storage. Most test and dialog
 * buttons call SaveValues first, so checks of images, databases, QRZ, QRZCQ and email run against
 * what is on screen. Several of those checks read paths back from the reloaded _config rather than
 * from the controls.
 */
using log4net;
using System.Diagnostics;
using QslCreator.Database;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LORVIMEX.Common.Hamradio;
using LORVIMEX.OnlineLogs.Hamradio.QRZ;
using LORVIMEX.OnlineLogs.Hamradio.QrzCQ;
using QSLCreator;
using QSLCreator.Common;
using QslCreator.Common;
using QslCreator.Configuration;
using MessageBox = System.Windows.MessageBox;


namespace QslCreator.windows
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Cached configuration, reloaded after every save and import; the image, Access file and
        /// auto-save code read their paths from here rather than from the text boxes.
        /// </summary>
        private ConfigQslCreator _config;
        /// <summary>
        /// Created once with the credentials stored when the window opens; the QRZ test passes the
        /// current box values to DoLogin instead.
        /// </summary>
        private QrzSession _qrzAccess;

        /// <summary>
        /// The order matters: ShowValues must run after InitializeComponent because it writes into
        /// the controls that InitializeComponent creates.
        /// </summary>
        public SettingsWindow()
        {
            _config = ConfigFunctions.GetConfig(true);
            _qrzAccess = new QrzSession(_config.QRZ_LOOKUP_ID, _config.QRZ_LOOKUP_PW);
            InitializeComponent();
            ShowValues();
            ExecuteScreenLogic();
        }

        /// <summary>
        /// Visibility and enabled state come only from _config.LoggingSystem and the current check
        /// boxes. The logging system combo box is never read here, so a new selection has no effect
        /// until SaveValues has stored it.
        /// </summary>
        private void ExecuteScreenLogic()
        {
            // ToUpper makes the match case-insensitive. Each case shows at most one of the three
            // database panels. ADIF is the only case that hides the UDP port and its label. Any
            // unlisted value falls to default, which hides every panel but keeps UDP visible.
            switch (_config.LoggingSystem.ToUpper())
            {
                case "HRD":
                    n1mmdbsettings.Visibility = Visibility.Hidden;
                    hrddbsettings.Visibility = Visibility.Visible;
                    UdpPort.Visibility = Visibility.Visible;
                    UdpLabel.Visibility = Visibility.Visible;
                    log4omdbsettings.Visibility = Visibility.Hidden;
                    break;
                case "N1MM":
                    hrddbsettings.Visibility = Visibility.Hidden;
                    n1mmdbsettings.Visibility = Visibility.Visible;
                    UdpPort.Visibility = Visibility.Visible;
                    UdpLabel.Visibility = Visibility.Visible;
                    log4omdbsettings.Visibility = Visibility.Hidden;
                    break;
                case "ADIF":
                    hrddbsettings.Visibility = Visibility.Hidden;
                    n1mmdbsettings.Visibility = Visibility.Hidden;
                    UdpPort.Visibility = Visibility.Hidden;
                    UdpLabel.Visibility = Visibility.Hidden;
                    log4omdbsettings.Visibility = Visibility.Hidden;
                    break;
                case "LOG4OM":
                    hrddbsettings.Visibility = Visibility.Hidden;
                    n1mmdbsettings.Visibility = Visibility.Hidden;
                    log4omdbsettings.Visibility = Visibility.Visible;
                    UdpPort.Visibility = Visibility.Visible;
                    UdpLabel.Visibility = Visibility.Visible;
                    break;
                default:
                    hrddbsettings.Visibility = Visibility.Hidden;
                    n1mmdbsettings.Visibility = Visibility.Hidden;
                    UdpPort.Visibility = Visibility.Visible;
                    UdpLabel.Visibility = Visibility.Visible;
                    log4omdbsettings.Visibility = Visibility.Hidden;
                    break;
            }

            // Each service's credential boxes and test button follow its enable box, so switching
            // a service off greys its fields out without clearing them; the values are still
            // saved.
            QRZUserID.IsEnabled = (bool)QRZEnabled.IsChecked;
            QRZPassword.IsEnabled = (bool)QRZEnabled.IsChecked;
            TestQrz.IsEnabled = (bool)QRZEnabled.IsChecked;

            QRZCQUserID.IsEnabled = (bool)QRZCQEnabled.IsChecked;
            QRZCQPassword.IsEnabled = (bool)QRZCQEnabled.IsChecked;
            TestQrzcq.IsEnabled = (bool)QRZCQEnabled.IsChecked;

            BCCAddress.IsEnabled = (bool)BCC.IsChecked;

            AutoSavePath.IsEnabled = (bool)AutoSaveOption.IsChecked;
            SelectAutoSavePath.IsEnabled = (bool)AutoSaveOption.IsChecked;

            // Debug mode is flagged by painting the Save button text red instead of white.
            SaveSettings.Foreground = (bool)DebugOption.IsChecked ?
                new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xFF, 0x00, 0x00)) :
                new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xFF, 0xFF, 0xFF));

            // Access and MariaDB settings exclude each other on screen: checked enables only the
            // file path and its test, unchecked enables only the server fields and their test.
            if ((bool)UseAccessDatabase.IsChecked)
            {
                DatabasePath.IsEnabled = true;
                TestDatabasePath.IsEnabled = true;

                ServerAddress_MDB.IsEnabled = false;
                ServerPort_MDB.IsEnabled = false;
                DatabaseName_MDB.IsEnabled = false;
                UserName_MDB.IsEnabled = false;
                Password_MDB.IsEnabled = false;
                TestMariaDatabase.IsEnabled = false;
            }
            else
            {
                DatabasePath.IsEnabled = false;
                TestDatabasePath.IsEnabled = false;

                ServerAddress_MDB.IsEnabled = true;
                ServerPort_MDB.IsEnabled = true;
                DatabaseName_MDB.IsEnabled = true;
                UserName_MDB.IsEnabled = true;
                Password_MDB.IsEnabled = true;
                TestMariaDatabase.IsEnabled = true;
            }
        }

        /// <summary>
        /// Copies each configured value into its control, then reapplies the screen logic so
        /// visibility matches the loaded logging system. Throttle numbers are shown through
        /// ToString, and passwords go into the Password property of their boxes.
        /// </summary>
        private void ShowValues()
        {
            DatabasePath.Text = _config.AccessDBPath;

            ServerAddress.Text = _config.SMTPMailHost;
            ServerPort.Text = _config.SMTPMailPort;
            SMTPUsername.Text = _config.SMTPUser;
            SMTPPassword.Password = _config.SMTPPw;
            FromAddress.Text = _config.SMTPEmailFrom;
            Throttle.IsChecked = _config.SMTPThrottle;
            ThrottleDelay.Text = _config.SMTPThrottleWaitTimeInSec.ToString();
            ThrottleCountMsg.Text = _config.SMTPThrottleWaitTimeEveryXEmails.ToString();

            BCC.IsChecked = _config.SendBcc;
            BCCAddress.Text = _config.SMTPEmailBCC;

            BaseImages.Text = _config.ImageFileName;
            PathImages.Text = _config.BaseImageFilePath;
            QslCardMsg.Text = _config.ImageQSLMSG;

            DisplayFreq.IsChecked = _config.QslCardDisplayFreq;
            DisplayBand.IsChecked = _config.QslCarddDisplayBand;
            DisplaySubMode.IsChecked = _config.QslCardDisplaySubMode;
            DisplayRXBand.IsChecked = _config.QslCardDisplayRX;

            DisplayRST.IsChecked = _config.QslCardDisplayRST;
            DisplayRCV.IsChecked = _config.QslCardDisplayRCV;

            BodyTemplate.Text = _config.MailBodyTemplate;
            SubjectTemplate.Text = _config.MailSubjectTemplate;

            SSL.IsChecked = _config.SMTPSSL;

            QRZEnabled.IsChecked = _config.QRZ_LOOKUP_ENABLED;
            QRZUserID.Text = _config.QRZ_LOOKUP_ID;
            QRZPassword.Password = _config.QRZ_LOOKUP_PW;

            QRZCQEnabled.IsChecked = _config.QRZCQ_LOOKUP_ENABLED;
            QRZCQUserID.Text = _config.QRZCQ_LOOKUP_ID;
            QRZCQPassword.Password = _config.QRZCQ_LOOKUP_PW;

            ServerAddress_MDB.Text = _config.MariaDatabaseIPAddress;
            ServerPort_MDB.Text = _config.MariaDatabasePort;
            DatabaseName_MDB.Text = _config.MariaDatabaseName;
            UserName_MDB.Text = _config.MariaDatabaseUser;
            Password_MDB.Password = _config.MariaDatabasePassword;
            UseAccessDatabase.IsChecked = _config.UseAccessDB;
             
            UdpPort.Text = _config.UDPPort;
             
            // Selection is by value here, while SaveValues stores the selected item's Name, and
            // ExecuteScreenLogic matches that stored string against HRD, N1MM, ADIF and LOG4OM.
            LogSystem.SelectedValue = _config.LoggingSystem;


            DatabasePath_N1MM.Text = _config.SQLiteDBPath;

            // The color enum is shown by its name; on save it is parsed back from the selected
            // item's Tag instead.
            QslCardTextColor.Text = _config.QslCardTextColor.ToString();


            SMTPSystem.SelectedValue = _config.SMTPSystem;

            IgnoreCallsSigns.Text = _config.IgNoreCallSigns;

            AutoSaveOption.IsChecked = _config.AutoSaveConfig;
            AutoSavePath.Text = _config.AutoSaveConfigPath;

            DebugOption.IsChecked = _config.DebugMode;

            DebugEmails.IsChecked = _config.DebugEmails;

            UseV5StyleDBOption.IsChecked = _config.UseV5StyleDB;

            DatabasePath_LOG4OM.Text = _config.LOG4OM_SQLiteDBPath;

            ExecuteScreenLogic();
        }

        /// <summary>
        /// Normalises three text fields, reads the combo boxes and throttle numbers, and writes a
        /// complete new configuration object. Afterwards it reloads _config so later reads see the
        /// saved values, and creates the folder for generated images if it is missing.
        /// </summary>
        private void SaveValues()
        {
            // Makes sure the image folder ends in a backslash, e.g. C:\Cards becomes C:\Cards\, so
            // that file names can be appended to it directly.
            if (PathImages.Text.Length > 0)
                if (!(PathImages.Text.Substring(PathImages.Text.Length-1, 1).Equals("\\")))
                    PathImages.Text = PathImages.Text + "\\";

            // Drops one trailing comma from the image list, e.g. a.jpg,b.jpg, becomes a.jpg,b.jpg;
            // only a single comma is removed.
            if (BaseImages.Text.Length > 0)
                    if ((BaseImages.Text.Substring(BaseImages.Text.Length-1, 1)).Equals(","))
                        BaseImages.Text = BaseImages.Text.Substring(0, BaseImages.Text.Length-1);


            // Trims one trailing and then one leading comma. FirstChar is read before either trim,
            // so ,AA1,BB2, first loses its last comma, giving ,AA1,BB2, and then its first, giving
            // AA1,BB2.
            if (IgnoreCallsSigns.Text.Length > 0)
            {
                string LastChar = IgnoreCallsSigns.Text.Substring(IgnoreCallsSigns.Text.Length-1, 1);
                string FirstChar = IgnoreCallsSigns.Text.Substring(0, 1);
                if ((LastChar).Equals(","))
                    IgnoreCallsSigns.Text = IgnoreCallsSigns.Text.Substring(0, IgnoreCallsSigns.Text.Length-1);

                if ((FirstChar).Equals(","))
                    IgnoreCallsSigns.Text = IgnoreCallsSigns.Text.Substring(1, IgnoreCallsSigns.Text.Length-1);
            }

            // The logging system is stored from the item's Name, while text color and SMTP system
            // come from each item's Tag; that Tag text must be a valid TextColor name for the
            // Enum.Parse below.
            var strLoggingSystem = ((ComboBoxItem)LogSystem.SelectedItem).Name;
            var strTextColor = ((ComboBoxItem)QslCardTextColor.SelectedItem).Tag.ToString();
            var strSMTPSystem = ((ComboBoxItem)SMTPSystem.SelectedItem).Tag.ToString();

            // Unparsable input falls back to fixed defaults: a delay of abc becomes 5 and an email
            // count of abc becomes 10. Values that do parse, zero and negatives included, are kept
            // as typed.
            int throttleDelay = 0;
            if (!Int32.TryParse(ThrottleDelay.Text, out throttleDelay))
                throttleDelay = 5;
            int throttleCountMsg = 0;
            if (!Int32.TryParse(ThrottleCountMsg.Text, out throttleCountMsg))
                throttleCountMsg = 10;

#pragma warning disable CS0618
            QslCreator.Configuration.ConfigFunctions.UpdateConfig(new ConfigQslCreator
            {
                AccessDBPath = DatabasePath.Text,
                SMTPMailHost = ServerAddress.Text,
                SMTPMailPort = ServerPort.Text,
                SMTPUser = SMTPUsername.Text,
                SMTPPw = SMTPPassword.Password,
                SMTPEmailFrom = FromAddress.Text,
                SMTPSystem = strSMTPSystem,
                SendBcc = (bool)BCC.IsChecked,
                SMTPEmailBCC = BCCAddress.Text,
                SMTPThrottle = (bool)Throttle.IsChecked,
                SMTPThrottleWaitTimeInSec = throttleDelay,
                SMTPThrottleWaitTimeEveryXEmails = throttleCountMsg,

                ImageFileName = BaseImages.Text,
                BaseImageFilePath = PathImages.Text,
                ImageQSLMSG = QslCardMsg.Text,

                QslCardDisplayFreq = (bool)DisplayFreq.IsChecked,
                QslCarddDisplayBand = (bool)DisplayBand.IsChecked,
                QslCardDisplayRCV = (bool)DisplayRCV.IsChecked,
                QslCardDisplayRST = (bool)DisplayRST.IsChecked,
                QslCardDisplaySubMode = (bool)DisplaySubMode.IsChecked,
                QslCardDisplayRX = (bool)DisplayRXBand.IsChecked,

                MailBodyTemplate = BodyTemplate.Text,
                MailSubjectTemplate = SubjectTemplate.Text,

                SMTPSSL = (bool)SSL.IsChecked,

                QRZ_LOOKUP_ENABLED = (bool)QRZEnabled.IsChecked,
                QRZ_LOOKUP_ID = QRZUserID.Text,
                QRZ_LOOKUP_PW = QRZPassword.Password,

                QRZCQ_LOOKUP_ENABLED = (bool)QRZCQEnabled.IsChecked,
                QRZCQ_LOOKUP_ID = QRZCQUserID.Text,
                QRZCQ_LOOKUP_PW = QRZCQPassword.Password,

                MariaDatabaseIPAddress = ServerAddress_MDB.Text,
                MariaDatabasePort = ServerPort_MDB.Text,
                MariaDatabaseName = DatabaseName_MDB.Text,
                MariaDatabaseUser = UserName_MDB.Text,
                MariaDatabasePassword = Password_MDB.Password,
                
                UseAccessDB = (bool)UseAccessDatabase.IsChecked,

                UDPPort = UdpPort.Text,

                SQLiteDBPath = DatabasePath_N1MM.Text,

                LoggingSystem = strLoggingSystem,

                QslCardTextColor = (TextColor)Enum.Parse(typeof(TextColor), strTextColor),

                IgNoreCallSigns = IgnoreCallsSigns.Text,

                AutoSaveConfig = (bool)AutoSaveOption.IsChecked,
                AutoSaveConfigPath = AutoSavePath.Text,

                DebugMode = (bool)DebugOption.IsChecked,

                DebugEmails = (bool)DebugEmails.IsChecked,

                UseV5StyleDB = (bool)UseV5StyleDBOption.IsChecked,

                LOG4OM_SQLiteDBPath = DatabasePath_LOG4OM.Text,
                
                AdifSource = _config.AdifSource,
                AdifTarget = _config.AdifTarget,
                OptOutCallSignsList = _config.OptOutCallSignsList,

                IgnoreSSLCertificateMismatch = _config.IgnoreSSLCertificateMismatch

            });
#pragma warning restore CS0618
            // The reload is what lets callers such as the image test, the Access file test and the
            // auto-save export read the new values from _config right after calling SaveValues.
            _config = QslCreator.Configuration.ConfigFunctions.GetConfig(true);

            // Runs after the reload because it reads BaseImageFilePathCreated from the refreshed
            // _config.
            CreateFolderIfNeeded();

        }

        /// <summary>
        /// When auto-save is on, a copy is exported into the auto-save folder; if that folder does
        /// not exist, the export is skipped without any message. The window closes in every case.
        /// </summary>
        private void SaveSettings_Click(object sender, RoutedEventArgs e)
        {
            SaveValues();
            if (_config.AutoSaveConfig == true)
            {
                if (Directory.Exists(_config.AutoSaveConfigPath))
                    ConfigFunctions.ExportSettings(_config.AutoSaveConfigPath+"/"+GenerateFileName());
            }
            Close();
        }

        /// <summary>
        /// The stamp comes from local time and is precise to the second, so two exports within the
        /// same second get the same name. The underscore before the extension is part of the fixed
        /// pattern.
        /// </summary>
        private string GenerateFileName()
        {
            return "AutoSaved_Config_"+DateTime.Now.ToString("yyyyMMdd_HHmmss")+"_.qsl_saveconfig";
        }

        /// <summary>
        /// Logs in with whatever credentials are in the boxes now; the button text turns green on
        /// success and red otherwise.
        /// </summary>
        private void TestQrz_Click(object sender, RoutedEventArgs e)
        {
            SaveValues();

            var login = _qrzAccess.DoLogin(QRZUserID.Text, QRZPassword.Password);
            TestQrz.Foreground = new SolidColorBrush(login ? Colors.Green : Colors.Red);
        }

        /// <summary>
        /// Unlike the QRZ test, each click builds a new QRZCQ client from the current box values,
        /// and the same values are passed again to DoLogin.
        /// </summary>
        private void TestQrzcq_Click(object sender, RoutedEventArgs e)
        {
            SaveValues();

            var qrzcqAccess = new QrzCQCommunications(QRZCQUserID.Text, QRZCQPassword.Password);
            var login = qrzcqAccess.DoLogin(QRZCQUserID.Text, QRZCQPassword.Password);
            TestQrzcq.Foreground = new SolidColorBrush(login ? Colors.Green : Colors.Red);
        }

        /// <summary>
        /// Sends a sample QSL to the configured From address only after OK in a confirmation box.
        /// Cancel sends nothing and leaves the button color as it was; otherwise the color reports
        /// SendEmail's result.
        /// </summary>
        private void TestEmail_Click(object sender, RoutedEventArgs e)
        {
            var responseSent = false;
            SaveValues();
            var result = MessageBox.Show("Do you want to sent test email to  " + FromAddress.Text, "Test Sent QSL",
                MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
            if (result.Equals(MessageBoxResult.OK))
            {
                // Fixed sample data fills the card; only the recipient address comes from the
                // screen.
                var qslObj = new QslCardObject
                {
                    CallSignTo = "HIM/HER",
                    CallSignFrom = "ME",
                    DateQso = DateTime.Now,
                    ReceiveReport = "59 +10dB",
                    SendReport = "59 +10dB",
                    Band = "40m",
                    Freq = 7.155f,
                    Freq_rx = 7.155f,
                    Mode = "MFSK",
                    SubMode = "FT4",
                    Prop_mode = "",
                    Sat_Name = "",
                    Band_rx = "40m",
                    EmailAddressTo = FromAddress.Text
                };

                var email = new Email();
                responseSent = email.SendEmail(qslObj);
                TestEmail.Foreground = new SolidColorBrush(responseSent ? Colors.Green : Colors.Red);
            }
        }

        /// <summary>
        /// Passes only when the image folder exists and each comma-separated name in ImageFileName
        /// exists inside it. Both checks read the reloaded _config, not the text boxes.
        /// </summary>
        private void TestImagesAccess_Click(object sender, RoutedEventArgs e)
        {
            SaveValues();

            if (!System.IO.Directory.Exists(_config.BaseImageFilePath))
            {
                MessageBox.Show("Directory : " + _config.BaseImageFilePath, "DIRECTORY MISSING", MessageBoxButton.OK, MessageBoxImage.Exclamation,
                    MessageBoxResult.OK);
                TestImagesAccess.Foreground = new SolidColorBrush(Colors.Red);
                return;
            }

            //Check to see if the files exist
            var images = _config.ImageFileName.Split(',').ToList();
            // The flag starts true and is set false for any listed file that is absent, so false
            // means at least one file is missing; the loop does not stop early. For a.jpg,b.jpg
            // with only a.jpg present, the flag ends false and the red path is taken.
            var oneImageCheckFailed = true;
            foreach (var image in images)
            {
                if (!File.Exists(_config.BaseImageFilePath + @"\" + image))
                    oneImageCheckFailed = false;
            }

            if (!oneImageCheckFailed)
            {
                MessageBox.Show("One or more imagesfiles are missing", "File(s) MISSING", MessageBoxButton.OK, MessageBoxImage.Exclamation,
                    MessageBoxResult.OK);
                TestImagesAccess.Foreground = new SolidColorBrush(Colors.Red);
                return;
            }

            TestImagesAccess.Foreground = new SolidColorBrush(Colors.Green);
        }

        /// <summary>
        /// Saves first so the preview dialog, owned by this window, opens after the on-screen
        /// settings are stored.
        /// </summary>
        private void CreateTestImages_Click(object sender, RoutedEventArgs e)
        {
            SaveValues();
            var qslExample = new QslExample {Owner = this};
            qslExample.ShowDialog();
        }

        /// <summary>
        /// Checks only that the Access file exists, not that it can be opened.
        /// </summary>
        private void TestDatabasePath_Click(object sender, RoutedEventArgs e)
        {
            SaveValues();

            if (!File.Exists(_config.AccessDBPath))
            {
                MessageBox.Show("Access DB File", "DB File(s) MISSING", MessageBoxButton.OK, MessageBoxImage.Exclamation,
                    MessageBoxResult.OK);
                TestDatabasePath.Foreground = new SolidColorBrush(Colors.Red);
                return;
            }

            TestDatabasePath.Foreground = new SolidColorBrush(Colors.Green);
        }

        /// <summary>
        /// Any failure to create the folder is swallowed, so SaveValues and every handler that
        /// calls it carry on even when the path is invalid or cannot be written.
        /// </summary>
        private void CreateFolderIfNeeded()
        {
            try
            {
                if (!Directory.Exists(_config.BaseImageFilePathCreated))
                {
                    Directory.CreateDirectory(_config.BaseImageFilePathCreated);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }


        /// <summary>
        /// Saving and refreshing first means the exported file matches what is on screen; a null
        /// name from the chooser skips the export.
        /// </summary>
        private void ExportSettings_Click(object sender, RoutedEventArgs e)
        {
            SaveValues();
            ExecuteScreenLogic();
            var filename = FileOperations.ChooseConfigFile(true, "");
            if (filename != null)
            {
                QslCreator.Configuration.ConfigFunctions.ExportSettings(filename);
            }
        }

        /// <summary>
        /// Replaces the stored configuration with the file's contents, reloads it and refills every
        /// control. Nothing on screen is saved beforehand, so unsaved edits are lost; a null choice
        /// changes nothing.
        /// </summary>
        private void ImportSettings_Click(object sender, RoutedEventArgs e)
        {
            var filename = FileOperations.ChooseConfigFile(false, "");
            if (filename != null)
            {
                QslCreator.Configuration.ConfigFunctions.UpdateConfig(QslCreator.Configuration.ConfigFunctions.ImportSettings(filename));
                _config = QslCreator.Configuration.ConfigFunctions.GetConfig(true);
                ShowValues();
                ExecuteScreenLogic();
            }

        }

        /// <summary>
        /// The BCC, QRZ, Access database, auto-save and debug toggles all rerun the screen logic,
        /// so dependent controls follow the box at once.
        /// </summary>
        private void BCC_Checked(object sender, RoutedEventArgs e)
        {
            ExecuteScreenLogic();
        }

        private void BCC_Unchecked(object sender, RoutedEventArgs e)
        {
            ExecuteScreenLogic();
        }

        private void SSL_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void SSL_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Saves first so the image creation dialog opens after the current settings are stored.
        /// </summary>
        private void AddImages_Click(object sender, RoutedEventArgs e)
        {
            SaveValues();
            var createImage = new CreateImage { Owner = this };
            createImage.ShowDialog();
        }

        private void QRZEnabled_Checked(object sender, RoutedEventArgs e)
        {
            ExecuteScreenLogic();
        }

        private void QRZEnabled_Unchecked(object sender, RoutedEventArgs e)
        {
            ExecuteScreenLogic();
        }

        private void UseAccessDatabase_Unchecked(object sender, RoutedEventArgs e)
        {
            ExecuteScreenLogic();
        }

        private void UseAccessDatabase_Checked(object sender, RoutedEventArgs e)
        {
            ExecuteScreenLogic();
        }

        /// <summary>
        /// The MariaDB test runs after SaveValues so the stored server settings match the boxes;
        /// the result only colors the button.
        /// </summary>
        private void TestMariaDatabase_Click(object sender, RoutedEventArgs e)
        {
            SaveValues();

            var logDatabaseTask = new LogDatabase();
            if (!logDatabaseTask.TestMariaDBServerAccess())
                TestMariaDatabase.Foreground = new SolidColorBrush(Colors.Red);
            else
                TestMariaDatabase.Foreground = new SolidColorBrush(Colors.Green);

        }

        /// <summary>
        /// Same pattern for the N1MM SQLite file, which the test identifies by the string N1MM.
        /// </summary>
        private void TestDatabasePath_N1MM_Click(object sender, RoutedEventArgs e)
        {
            SaveValues();

            var logDatabaseTask = new LogDatabase();
            if (!logDatabaseTask.TestSqliteAccess("N1MM"))
                TestDatabasePath_N1MM.Foreground = new SolidColorBrush(Colors.Red);
            else
                TestDatabasePath_N1MM.Foreground = new SolidColorBrush(Colors.Green);
        }

        /// <summary>
        /// The order matters: SaveValues stores the new selection, and only after that can
        /// ExecuteScreenLogic, which reads _config, switch the panels.
        /// </summary>
        private void LogSystem_DropDownClosed(object sender, EventArgs e)
        {
            SaveValues();
            ExecuteScreenLogic();
        }

        /// <summary>
        /// Nothing is saved first, so the preparation uses the configuration already stored, not
        /// unsaved edits in the boxes.
        /// </summary>
        private void PrepareDatabasePath_N1MM_Click(object sender, RoutedEventArgs e)
        {
            var logDatabaseTask = new LogDatabase();
            if (!logDatabaseTask.PrepareN1MMDatabaseStructure())
                PrepareDatabasePath_N1MM.Foreground = new SolidColorBrush(Colors.Red);
            else
                PrepareDatabasePath_N1MM.Foreground = new SolidColorBrush(Colors.Green);
        }

 
        /// <summary>
        /// Saves, then opens the settings check as a modal dialog.
        /// </summary>
        private void CheckSettings_Click(object sender, RoutedEventArgs e)
        {
            SaveValues();
            var checkSettings = new SettingsCheck();
            checkSettings.ShowDialog();
        }

        /// <summary>
        /// Opens the log file through the shell, so whichever program is associated with its
        /// extension displays it.
        /// </summary>
        private void OpenLog_Click(object sender, RoutedEventArgs e)
        {
            string logFile = GlobalLogging.GetLogFileName("QslCreator.App");
            Process logFileView = new Process();
            logFileView.StartInfo = new ProcessStartInfo();
            logFileView.StartInfo.UseShellExecute = true;
            logFileView.StartInfo.FileName = logFile;
            logFileView.Start();
            // Not waited for: the window stays usable while the viewer runs; only the handle goes.
            logFileView.Dispose();
        }

        /// <summary>
        /// A null result from the folder chooser leaves the path unchanged; a new choice is only
        /// stored on a later save.
        /// </summary>
        private void SelectBasePath_Click(object sender, RoutedEventArgs e)
        {
            var path = FileOperations.ChooseFolder(PathImages.Text);
            if (path != null)
            {
                PathImages.Text = path;
            }
        }

        /// <summary>
        /// This chooser starts in the current image folder and signals no selection with an empty
        /// string rather than null.
        /// </summary>
        private void SelectBaseImages_Click(object sender, RoutedEventArgs e)
        {
            var path = FileOperations.ChooseImageFiles(PathImages.Text);
            if (path != "")
            {
                BaseImages.Text = path;
            }
        }

        private void AutoSaveOption_Checked(object sender, RoutedEventArgs e)
        {
            ExecuteScreenLogic();
        }

        private void AutoSaveOption_Unchecked(object sender, RoutedEventArgs e)
        {
            ExecuteScreenLogic();
        }

        /// <summary>
        /// Works like the image folder chooser, but for the auto-save folder.
        /// </summary>
        private void SelectAutoSavePath_Click(object sender, RoutedEventArgs e)
        {
            var path = FileOperations.ChooseFolder(AutoSavePath.Text);
            if (path != null)
            {
                AutoSavePath.Text = path;
            }
        }

        private void DebugOption_Checked(object sender, RoutedEventArgs e)
        {
            ExecuteScreenLogic();
        }

        private void DebugOption_Unchecked(object sender, RoutedEventArgs e)
        {
            ExecuteScreenLogic();
        }

        private void DebugEmails_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void DebugEmails_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// LOG4OM counterpart of the N1MM file test, identified by the string LOG4OM.
        /// </summary>
        private void TestDatabasePath_LOG4OM_Click(object sender, RoutedEventArgs e)
        {
            SaveValues();

            var logDatabaseTask = new LogDatabase();
            if (!logDatabaseTask.TestSqliteAccess("LOG4OM"))
                TestDatabasePath_LOG4OM.Foreground = new SolidColorBrush(Colors.Red);
            else
                TestDatabasePath_LOG4OM.Foreground = new SolidColorBrush(Colors.Green);
        }
    }
}
