using LORVIMEX.Common.Hamradio.VersionHelpers;
using System;
using System.Reflection;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Diagnostics;

namespace QrzLookup.windows
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        /// <summary>
        /// Compares the running assembly version with the one published at CheckUrl.
        /// </summary>
        private readonly VersionChecker vs = new VersionChecker();
        private string CheckUrl;

        public About()
        {
            InitializeComponent();


            legal.Text = AssemblyDescription;
            CompanyText.Content = AssemblyCompany;
            CopyrightText.Content = AssemblyCopyright;
            VersionText.Content = string.Format("Version {0}", AssemblyVersion);
            // Default text; replaced only when the check reports a newer version.
            VersionTextNew.Content = "You have the lastest version";

            CheckUrl = "http://www.hamtools.example/hamtools/versionfileQsoLookup.xml";

            // The check runs synchronously in the constructor, so the dialog appears only after it
            // returns.
            CheckVersionInfo();


        }


        /// <summary>
        /// Opens the download page in the default browser; shown only after a newer version was
        /// found.
        /// </summary>
        private void DownloadUpdate_Click(object sender, RoutedEventArgs e)
        {
            // open browser Link
            Process.Start("http://www.hamtools.example/digital-qsl-creator/");
        }

        private void CheckVersionInfo()
        {


            // The running assembly's version is the one compared, so bumping the assembly version
            // changes the result.
            if (vs.IsNewerVersionAvaliableByCurrentVersion(CheckUrl, Assembly.GetExecutingAssembly().GetName().Version))
            {
                VersionTextNew.Content = "A Newer version is avaliable online";
                DownloadUpdate.Visibility = Visibility.Visible;
            }


        }

        #region Assembly Attribute Accessors

        public string AssemblyTitle
        {
            get
            {
                // Get all Title attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                // If there is at least one Title attribute
                if (attributes.Length > 0)
                {
                    // Select the first one
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    // If it is not an empty string, return it
                    if (titleAttribute.Title != "")
                        return titleAttribute.Title;
                }
                // If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public string AssemblyVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Fills the read-only text box at the top of the dialog; only the first attribute is read.
        /// </summary>
        public string AssemblyDescription
        {
            get
            {
                // Get all Description attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                // If there aren't any Description attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Description attribute, return its value
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public string AssemblyProduct
        {
            get
            {
                // Get all Product attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                // If there aren't any Product attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Product attribute, return its value
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public string AssemblyCopyright
        {
            get
            {
                // Get all Copyright attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                // If there aren't any Copyright attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Copyright attribute, return its value
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public string AssemblyCompany
        {
            get
            {
                // Get all Company attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                // If there aren't any Company attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Company attribute, return its value
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
        #endregion


        private void CloseWindow_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }




    }
}
