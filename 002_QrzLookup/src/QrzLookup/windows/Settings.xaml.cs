/*
 * Dialog that edits the lookup URL, account name and password: it fills its fields from the saved
 * settings, decrypting the password, and on Login encrypts the password and saves all three
 * through UpdateQrzLookupConfig. It closes only on success; MainWindow marks itself offline once
 * the dialog closes, so its next search logs in with the saved values.
 */
using System.Windows;
using System.Windows.Controls;
using LORVIMEX.Crypto.Hamradio;
using QslCreator.Configuration;

namespace QrzLookup.windows
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : Window
    {
        private ConfigQrzLookup _Config;


        public Settings(MainWindow mf)
        {
            InitializeComponent();
            LoadConfig();
        }



        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {

            status.Content = "";
            _Config.QrzLookupURL = serverurl.Text;
            _Config.QrzAccountName = callsign.Text;
            // Stored encrypted, matching the Decrypt calls here and in MainWindow.LoadConfig.
            _Config.QrzAccountpw = PasswordCrypt.Crypt(password.Password);
            
            string msg = ConfigFunctions.UpdateQrzLookupConfig(_Config);

            status.Content = msg;

            // On an error the window stays open, so that its status can be read.
            if (msg == "Config Updated")
            {
                Close();
            }
        }

        private void LoadConfig()
        {
            _Config = ConfigFunctions.GetQrzLookupConfig();

            serverurl.Text = _Config.QrzLookupURL;
            callsign.Text = _Config.QrzAccountName;
            password.Password = PasswordCrypt.Decrypt(_Config.QrzAccountpw);

        }



    }
}
