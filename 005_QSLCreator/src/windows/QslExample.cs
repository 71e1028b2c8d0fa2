/*
 * Builds a sample QSL card from fixed values, renders it through eQSLImage and shows the resulting
 * file in the preview image. If rendering throws, the exception is logged and the path stays
 * empty. When no file exists at the returned path, an error box appears instead of a preview.
 */
using log4net;
using LORVIMEX.Common.Hamradio;
using QSLCreator.Graphics;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Image = System.Windows.Controls.Image;

namespace QslCreator.windows
{
    /// <summary>
    /// Interaction logic for QslExample.xaml
    /// </summary>
	public partial class QslExample : Window
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		public QslExample()
        {
            InitializeComponent();
        }

        private void GenerateExmaple_Click(object sender, RoutedEventArgs e)
        {
            // Fixed sample contact; only DateQso changes between runs, because it takes the
            // current time.
            QslCardObject card = new QslCardObject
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
                Band_rx = "40m"
            };

            eQSLImage eQSL = new eQSLImage();
            string fullpath = "";
           try
           {
                // The preview changes only when the returned path names an existing file.
                fullpath = eQSL.Create_eQSL(card);
            }
            catch (Exception ex) {
                log.Error("Exception in GenerateExmaple_Click");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }

            

            // File.Exists returns false for an empty path, so an exception from Create_eQSL lands
            // in the error branch.
            if (File.Exists(fullpath))
            {
                // BitmapImage properties must be set between BeginInit and EndInit.
                BitmapImage logo = new BitmapImage();
                logo.BeginInit();
				logo.UriSource = new Uri(fullpath);
				logo.EndInit();
                ExampleImageBox.Source = logo;
            }
            else
            {
                MessageBox.Show("The example card could not be created, check the log", "QSL Example", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
