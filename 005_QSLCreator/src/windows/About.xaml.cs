using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using LORVIMEX.Common.Hamradio.VersionHelpers;

namespace QslCreator.windows
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        private readonly string CheckUrl = "http://www.hamtools.example/hamtools/versionfileQslCreator.xml";
        private readonly VersionChecker vs = new VersionChecker();

        public About()
        {
            InitializeComponent();
            Assembly assembly = Assembly.GetExecutingAssembly();
            // A missing attribute gives an empty text instead of null.
            legal.Text = assembly.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description ?? "";
            CompanyText.Content = assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company ?? "";
            CopyrightText.Content = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? "";
            VersionText.Content = string.Format("Version {0}", assembly.GetName().Version);
            VersionTextNew.Content = "You have the lastest version";
            // A failed or unreadable check returns false, so the latest-version text stays.
            if (vs.IsNewerVersionAvaliableByCurrentVersion(CheckUrl, assembly.GetName().Version))
            {
                VersionTextNew.Content = "A Newer version is avaliable online";
                DownloadUpdate.Visibility = Visibility.Visible;
            }
        }

        private void DownloadUpdate_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.hamtools.example/digital-qsl-creator/");
        }

        private void CloseWindow_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
