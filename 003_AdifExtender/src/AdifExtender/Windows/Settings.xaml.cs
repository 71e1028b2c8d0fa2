/*
 * Edits the lookup ID and password. The constructor loads them decrypted into the boxes, and Save
 * writes them back through UpdateConfig, which encrypts the password, and then closes the window.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace AdifExtender.Windows
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class Settings : Window
    {
        private Configuration.ConfigAdifExtender _config;

        public Settings()
        {
            InitializeComponent();
            _config = Configuration.ConfigFunctions.GetConfig(true);
            ShowValues();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            SaveValues();
            Close();
        }

        private void ShowValues()
        {
            ID.Text = _config.QRZ_LOOKUP_ID;
            PW.Password = _config.QRZ_LOOKUP_PW;
        }

        /// <summary>
        /// Builds a complete config because UpdateConfig overwrites all four stored settings.
        /// </summary>
        private void SaveValues()
        {
            var toSave = new Configuration.ConfigAdifExtender()
            {
                QRZ_LOOKUP_ID = ID.Text,
                QRZ_LOOKUP_PW = PW.Password,
                // kept as stored, so that saving here does not forget the chosen files
                AdifSource = _config.AdifSource,
                AdifTarget = _config.AdifTarget
            };
            Configuration.ConfigFunctions.UpdateConfig(toSave);
            // Reloads from the saved settings so _config matches what was actually stored.
            _config = Configuration.ConfigFunctions.GetConfig(true);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }
    }
}
