/*
 * Fills the About window from the executing assembly's attributes and checks at construction time
 * whether a newer version is offered. The constructor sets the labels, writes the up-to-date text
 * as a default, and then calls CheckVersionInfo. CheckVersionInfo changes that text and shows the
 * download button only when VersionChecker reports a version newer than the running assembly's.
 * Because the check runs inside the constructor, the window cannot be shown until the check
 * returns.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Diagnostics;

using LORVIMEX.Common.Hamradio.VersionHelpers;

namespace AdifExtender.Windows
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        /// <summary>
        /// Version file address, passed unchanged to VersionChecker.
        /// </summary>
        private String CheckUrl;
        readonly VersionChecker vs = new VersionChecker();

        public About()
        {
            InitializeComponent();

            legal.Text = AssemblyDescription;
            CompanyText.Content = AssemblyCompany;
            CopyrightText.Content = AssemblyCopyright;
            VersionText.Content = string.Format("Version {0}", AssemblyVersion);
            VersionTextNew.Content = "You have the lastest version";

              // Assigned before CheckVersionInfo because that method reads CheckUrl.
              CheckUrl = "http://hamtools.example/hamtools/versionfileQsoExtender.xml";
            CheckVersionInfo();
        }
        private void DownloadUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start with a web address opens it through the shell, normally in the
            // system's default browser.
            System.Diagnostics.Process.Start("http://hamtools.example/digital-qsl-creator/");
        }
        private void CheckVersionInfo()
        {
            // Compares the remote information against the running assembly's version. A false
            // result leaves the up-to-date text and DownloadUpdate's visibility unchanged.
            Boolean ret = vs.IsNewerVersionAvaliableByCurrentVersion(CheckUrl, Assembly.GetExecutingAssembly().GetName().Version);
            if (ret == true)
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
    /// Each accessor from here on returns the first attribute of its type on the executing
    /// assembly, or "" when the assembly has none, so the labels show blank instead of failing.
    /// </summary>
    public string AssemblyDescription
    {
        get
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
            if (attributes.Length == 0)
                return "";
            return ((AssemblyDescriptionAttribute)attributes[0]).Description;
        }
    }

    public string AssemblyProduct
    {
        get
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            if (attributes.Length == 0)
                return "";
            return ((AssemblyProductAttribute)attributes[0]).Product;
        }
    }

    public string AssemblyCopyright
    {
        get
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            if (attributes.Length == 0)
                return "";
            return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
        }
    }

    public string AssemblyCompany
    {
        get
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
            if (attributes.Length == 0)
                return "";
            return ((AssemblyCompanyAttribute)attributes[0]).Company;
        }
    }
    #endregion

    private void CloseWindow_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
