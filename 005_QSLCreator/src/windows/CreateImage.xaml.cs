/*
 * Lets the user pick a picture and scales it to the 1700 by 1300 box through
 * ResizeImageKeepAspectRatio. When the checkbox is on, the picture is optionally passed through
 * OverlayImage, then previewed and saved on request. GenerateImage runs again after each pick and
 * each toggle of the overlay checkbox, and it leaves its result in _CroppedImage, which
 * SaveImage_Click writes to the chosen path.
 */
using log4net;
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using QslCreator.Common;
using QslCreator.Configuration;
using QslCreator.Graphics;
using Image = System.Drawing.Image;
using Point = System.Windows.Point;
using Point2 = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;


namespace QslCreator.windows
{
    /// <summary>
    /// Interaction logic for CreateImage.xaml
    /// </summary>
    public partial class CreateImage
    {
        private QSLCreator.ConfigQslCreator _config;
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Holds the latest generated result for saving; if generation fails, the previous result
        /// stays.
        /// </summary>
        private BitmapImage _CroppedImage;

        /// <summary>
        /// While this is null, GenerateImage does nothing.
        /// </summary>
        private string fname = null;

        public CreateImage()
        {
            InitializeComponent();            
            _config = ConfigFunctions.GetConfig(true);          
            // If this changes the checkbox, its Checked handler calls GenerateImage, which returns
            // at once because fname is still null.
            UseOverlay.IsChecked = true;         
        }

        private void Exit_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SelectImage_Click(object sender, RoutedEventArgs e)
        {
            fname = FileOperations.ChooseImageFile(false, "");
            GenerateImage();
        }

        private void GenerateImage()
        {
            if (_config.DebugMode) { log.Info(MethodBase.GetCurrentMethod().Name); }
            if (fname != null )
            {
                int t1_width = 1700;
                int t1_height = 1300;
                try
                {
                    // Both using blocks dispose the loaded and the resized bitmaps when the
                    // preview is built.
                    using (System.Drawing.Image ImgSrc = Image.FromFile(fname))
                    {
                        using (Bitmap bmp = (Bitmap)ImageExtension.ResizeImageKeepAspectRatio(ImgSrc, t1_width, t1_height))
                        {
                            Bitmap bmp2;
                            if(UseOverlay.IsChecked.Value)
                            {
                                bmp2 = bmp.OverlayImage();
                            } else
                            {
                                // Without the overlay, bmp2 is the same bitmap that the using
                                // block disposes, so it has to be converted to BitmapImage inside
                                // the block.
                                bmp2 = bmp;
                            }
                            

                            ExampleImageBox.Stretch = System.Windows.Media.Stretch.Uniform;
                            ExampleImageBox.Source = bmp2.ToBitmapImage();

                            // Converted a second time, so the saved image is a separate object
                            // from the one on screen.
                            _CroppedImage = bmp2.ToBitmapImage();
                        }
                    }
                   
                }
                catch (Exception e)
                {
                    // An unreadable file only logs; the preview and _CroppedImage keep their
                    // earlier content.
                    log.Error("Exception in GenerateImage");
                    log.Error(e.Message);
                    log.Error(e.StackTrace);
                }
            }
        }



        private void SaveImage_Click(object sender, RoutedEventArgs e)
        {
            if (_config.DebugMode) { log.Info(MethodBase.GetCurrentMethod().Name); }
            string InitialDir = _config.BaseImageFilePath;
            // If the configured folder no longer exists, an empty start folder lets the chooser
            // use its default.
            if(!Directory.Exists(InitialDir))
            {
                InitialDir = ""; //reset to user default
            }
            
            string savePath = FileOperations.ChooseImageFile(true, InitialDir ); //save
            
            _CroppedImage.SaveImage(savePath);
        }

        private void LayoutRoot_MouseMove(object sender, MouseEventArgs e)
        {          
        }

        private void LayoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void LayoutRoot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void LayoutRoot_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Checking and unchecking both rebuild the image, so the preview always follows the
        /// checkbox.
        /// </summary>
        private void UseOverlay_Checked(object sender, RoutedEventArgs e)
        {
            GenerateImage();
        }

        private void UseOverlay_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void UseOverlay_Unloaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void UseOverlay_Unchecked(object sender, RoutedEventArgs e)
        {
            GenerateImage();
        }
    }
}
