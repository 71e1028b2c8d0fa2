using System;
using System.Drawing;
using System.IO;

namespace LORVIMEX.Graphics.Hamradio
{
    /// <summary>
    /// Checks of the QSL card backgrounds.
    /// </summary>
    public static class CommonGraphFunctions
    {
        /// <summary>
        /// The card size: CreateImage makes backgrounds of exactly this size, and eQSLImage draws
        /// its rows down to y 1240 and its values from x 855, which need the whole of it.
        /// </summary>
        public const int CardWidth = 1700;
        public const int CardHeight = 1300;

        /// <summary>
        /// The horizontal resolution of the image, rounded.
        /// </summary>
        public static int GetImageDPI(string path)
        {
            using (Image image = Image.FromFile(path))
            {
                return (int)Math.Round(image.HorizontalResolution);
            }
        }

        /// <summary>
        /// True when the file starts with the JPEG start-of-image marker FF D8 FF.
        /// </summary>
        public static bool HasJpegHeader(string path)
        {
            byte[] start = new byte[3];
            using (FileStream fs = File.OpenRead(path))
            {
                if (fs.Read(start, 0, 3) < 3)
                {
                    return false;
                }
            }
            return start[0] == 0xFF && start[1] == 0xD8 && start[2] == 0xFF;
        }

        /// <summary>
        /// True when the image is exactly CardWidth x CardHeight pixels.
        /// </summary>
        public static bool HasJpegCorrectSize(string path)
        {
            using (Image image = Image.FromFile(path))
            {
                return image.Width == CardWidth && image.Height == CardHeight;
            }
        }
    }
}
