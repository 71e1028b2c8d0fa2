/*
 * Shows an About window filled from the executing assembly's metadata attributes and reports
 * whether a newer version is published. The constructor sets the labels through the attribute
 * accessors, then runs the version check before returning, so the window cannot appear until that
 * check completes. The download button is revealed only when the check reports a newer version.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;

namespace QsoForwarder.windows
{
    /// <summary>
    /// Логика взаимодействия для About.xaml
    /// </summary>
    public partial class About
    {
        /// <summary>
        /// Address of the version file passed to the version checker; it is set once in the
        /// constructor before CheckVersionInfo reads it.
        /// </summary>
        private string CheckUrl;
        private readonly LORVIMEX.Common.Hamradio.VersionHelpers.VersionChecker vs = new LORVIMEX.Common.Hamradio.VersionHelpers.VersionChecker();

        public About()
        {
            InitializeComponent();
            legal.Text = AssemblyDescription;
            CompanyText.Content = AssemblyCompany;
            CopyrightText.Content = AssemblyCopyright;
            VersionText.Content = string.Format("Version {0}", AssemblyVersion);
            // The up-to-date message is the default; CheckVersionInfo replaces it only when a
            // newer version is found.
            VersionTextNew.Content = "You have the lastest version";
            CheckUrl = "http://updates.example/hamtools/versionfileQsoForwarder.xml";
            // Must follow the CheckUrl assignment, which this call reads.
            CheckVersionInfo();
        }

        private void DownloadUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Opens a fixed download address through the shell, independent of CheckUrl.
            System.Diagnostics.Process.Start("http://updates.example/digital-qsl-creator/");
        }

        private void CheckVersionInfo()
        {
            // Compares against the executing assembly's own version number, the same value shown
            // in VersionText.
            bool newVersion = vs.IsNewerVersionAvaliableByCurrentVersion(CheckUrl, Assembly.GetExecutingAssembly().GetName().Version);
            if (newVersion)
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
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }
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
        /// This and the other attribute getters below return an empty string when the assembly has
        /// no such attribute, and they use only the first attribute found.
        /// </summary>
        public string AssemblyDescription
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public string AssemblyProduct
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public string AssemblyCopyright
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public string AssemblyCompany
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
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
