/*
 * Renders one QSL card as a JPEG and returns its path. A base image is picked from the configured
 * folder. The QSO details are drawn at fixed pixel positions in the configured text colour:
 * callsigns, band, mode, frequency or satellite, date, signal reports and an optional message. The
 * result is saved under BaseImageFilePathCreated with a name made of both callsigns, the mode and
 * a random string. Configuration switches decide which optional fields appear, and any exception
 * inside the drawing block is logged and gives an empty string instead of a path.
 */
using QslCreator.Common;
using QslCreator.Configuration;

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;

using log4net;

using LORVIMEX.Common.Hamradio;

namespace QSLCreator.Graphics
{
    public class eQSLImage
    {
        private readonly ConfigQslCreator _config;

        private static readonly ILog log = LogManager.GetLogger("LORVIMEX.QslCreator");

        private StringFunctions _stringFunc = new StringFunctions();
        private LORVIMEX.Common.Hamradio.CommonStringOperations _commonStringFunc = new LORVIMEX.Common.Hamradio.CommonStringOperations();

        public eQSLImage()
        {
            // Configuration is read once per instance and used for every card drawn with it.
            _config = ConfigFunctions.GetConfig(true);
        }

        public string Create_eQSL(QslCardObject msgObj)
        {
            string srcImage = FileToUse(msgObj);
            // These checks only log. The file name below still dereferences CallSignTo and
            // CallSignFrom outside the try, so a null there throws out of Create_eQSL and is
            // caught by getMailAttachment in Email.
            if (msgObj.CallSignFrom == null)
            {
                log.Error("Missing CallSignFrom in source");
            }

            if (msgObj.Mode == null)
            {
                log.Error("Missing Mode in source");
            }

            if (msgObj.CallSignTo == null)
            {
                log.Error("Missing CallSignTo in source");
            }

            // Slashes become underscores so a callsign such as X/P does not form a subfolder; a
            // null Mode simply adds nothing to the name.
            string target = _config.BaseImageFilePathCreated + msgObj.CallSignTo.Replace("/", "_") + "_" + msgObj.CallSignFrom.Replace("/", "_") + "_" + msgObj.Mode + "_" + _commonStringFunc.RandomString() + ".jpg";

            try
            {
                // The using declarations release every GDI object when the try block ends, by an
                // exception too.
                using Bitmap image1 = new Bitmap(srcImage);
                // Font sizes below are in points, converted to pixels at this resolution, so 16 pt
                // text gets an em size of about 67 px whatever the base image's own DPI.
                image1.SetResolution(300, 300);
                using System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(image1);
                gr.SmoothingMode = SmoothingMode.AntiAlias;
                using Font drawFont = new Font("Arial", 16, FontStyle.Bold);
                using Font drawFontTO_FROM = new Font("Arial", 10, FontStyle.Bold);
                using Font drawFontList = new Font("Arial", 8, FontStyle.Regular);
                using Font drawFontOthers = new Font("Arial", 6, FontStyle.Regular);
                SolidBrush drawBrush;

                switch (_config.QslCardTextColor)
                {
                    case TextColor.White:
                        drawBrush = new SolidBrush(Color.White);
                        break;

                    case TextColor.Red:
                        drawBrush = new SolidBrush(Color.Red);
                        break;

                    case TextColor.Blue:
                        drawBrush = new SolidBrush(Color.Blue);
                        break;

                    case TextColor.Black:
                        drawBrush = new SolidBrush(Color.Black);
                        break;

                    case TextColor.Yellow:
                        drawBrush = new SolidBrush(Color.Yellow);
                        break;
                    case TextColor.Green:
                        drawBrush = new SolidBrush(Color.Green);
                        break;

                    default:
                        drawBrush = new SolidBrush(Color.White);
                        break;
                }
                using SolidBrush brushInUse = drawBrush;

                // Moves every field up 60 px and the right column left 45 px: the BAND label lands
                // at (680, 990) and its value at (855, 990).
                int offY = -60;
                int offX = -45;

                // Left column: labels sit at x 25, and values in the large font sit at x 160, 25
                // px higher, so TO is at y 1015 and the receiving callsign at y 990.
                gr.DrawString("TO", drawFontTO_FROM, drawBrush, new Point(25, 1075 + offY));
                if (msgObj.CallSignTo != null)
                {
                    gr.DrawString(msgObj.CallSignTo, drawFont, drawBrush, new Point(160, 1050 + offY));
                }

                gr.DrawString("FR", drawFontTO_FROM, drawBrush, new Point(25, 1225 + offY));
                if (msgObj.CallSignFrom != null)
                {
                    gr.DrawString(msgObj.CallSignFrom, drawFont, drawBrush, new Point(160, 1200 + offY));
                }

                // Right column rows after the offset: BAND 990, MODE 1040, FREQ or SAT 1090, WHEN
                // 1140, reports 1190; the configured message follows at 1240 from x 140. WHEN is
                // always drawn, BAND only with its switch.
                gr.DrawString("WHEN", drawFontTO_FROM, drawBrush, new Point(725 + offX, 1200 + offY));
                if (_config.QslCarddDisplayBand)
                {
                    gr.DrawString("BAND", drawFontTO_FROM, drawBrush, new Point(725 + offX, 1050 + offY));
                    if (msgObj.Band != null)
                    {
                        if (_config.QslCardDisplayRX)
                        {
                            if (msgObj.Band_rx != null)
                            {
                                // Example: Band 2m with Band_rx 70cm gives 2m RX: 70cm; without
                                // Band_rx, or with QslCardDisplayRX off, only the band is written.
                                gr.DrawString(msgObj.Band + " RX: " + msgObj.Band_rx, drawFontTO_FROM, drawBrush, new Point(900 + offX, 1050 + offY));
                            }
                            else
                            {
                                gr.DrawString(msgObj.Band, drawFontTO_FROM, drawBrush, new Point(900 + offX, 1050 + offY));
                            }
                        }
                        else
                        {
                            gr.DrawString(msgObj.Band, drawFontTO_FROM, drawBrush, new Point(900 + offX, 1050 + offY));
                        }
                    }
                }
                gr.DrawString("MODE", drawFontTO_FROM, drawBrush, new Point(725 + offX, 1100 + offY));
                if (msgObj.Mode != null)
                {
                    if (msgObj.SubMode == null)
                    {
                        msgObj.SubMode = "";
                    }

                    if (_config.QslCardDisplaySubMode & !msgObj.SubMode.Equals(""))
                    {
                        gr.DrawString(msgObj.Mode + "/" + msgObj.SubMode, drawFontTO_FROM, drawBrush, new Point(900 + offX, 1100 + offY));
                    }
                    else
                    {
                        gr.DrawString(msgObj.Mode, drawFontTO_FROM, drawBrush, new Point(900 + offX, 1100 + offY));
                    }
                }

                // Prop_mode must not be null; a null makes Equals throw inside the try, so the
                // card is not saved and the result is an empty string.
                if (!msgObj.Prop_mode.Equals("SAT"))
                {
                    if (_config.QslCardDisplayFreq)
                    {
                        gr.DrawString("FREQ", drawFontTO_FROM, drawBrush, new Point(725 + offX, 1150 + offY));
                        string freqSt = "";
                        // A zero frequency leaves the value blank, giving just Mhz; 14.074 gives
                        // 14.074 Mhz.
                        if (msgObj.Freq != 0)
                        {
                            freqSt = msgObj.Freq.ToString("####.000",
                                                    CultureInfo.InvariantCulture);
                        }
                        gr.DrawString(freqSt + " Mhz", drawFontTO_FROM, drawBrush, new Point(900 + offX, 1150 + offY));
                    }
                }
                else
                {
                    gr.DrawString("SAT", drawFontTO_FROM, drawBrush, new Point(725 + offX, 1150 + offY));

                    // The SAT label is drawn for every satellite contact and the name only when it
                    // is non-empty; a null Sat_Name throws and aborts the card.
                    if (!msgObj.Sat_Name.Equals(""))
                    {
                        gr.DrawString(msgObj.Sat_Name, drawFontTO_FROM, drawBrush, new Point(900 + offX, 1150 + offY));
                    }
                }

                string st;
                st = msgObj.DateQso.ToString("dd MMM yyyy HH:mm", CultureInfo.GetCultureInfo("en")) + " UTC";
                gr.DrawString(st, drawFontTO_FROM, drawBrush, new Point(900 + offX, 1200 + offY));

                string TH_TX = "";
                if (msgObj.SendReport != null)
                {
                    TH_TX = msgObj.SendReport;
                }

                string TH_RX = "";
                if (msgObj.ReceiveReport != null)
                {
                    TH_RX = msgObj.ReceiveReport;

                    // All report variants share the y 1190 row, and each path draws at most one of
                    // them. Example with SendReport 59, ReceiveReport 57 and both switches on:
                    // RSTS/R and 59 / 57. Without a received report only RSTS can appear.
                    if (_config.QslCardDisplayRCV & _config.QslCardDisplayRST)
                    {
                        gr.DrawString("RSTS/R", drawFontTO_FROM, drawBrush, new Point(725 + offX, 1250 + offY));
                        gr.DrawString(TH_TX + " / " + TH_RX, drawFontTO_FROM, drawBrush, new Point(900 + offX, 1250 + offY));
                    }
                    else
                    {
                        if (_config.QslCardDisplayRCV)
                        {
                            gr.DrawString("RSTR", drawFontTO_FROM, drawBrush, new Point(725 + offX, 1250 + offY));
                            gr.DrawString(TH_RX, drawFontTO_FROM, drawBrush, new Point(900 + offX, 1250 + offY));
                        }

                        if (_config.QslCardDisplayRST)
                        {
                            gr.DrawString("RSTS", drawFontTO_FROM, drawBrush, new Point(725 + offX, 1250 + offY));
                            gr.DrawString(TH_TX, drawFontTO_FROM, drawBrush, new Point(900 + offX, 1250 + offY));
                        }
                    }
                }
                else
                {
                    if (_config.QslCardDisplayRST)
                    {
                        gr.DrawString("RSTS", drawFontTO_FROM, drawBrush, new Point(725 + offX, 1250 + offY));
                        gr.DrawString(TH_TX, drawFontTO_FROM, drawBrush, new Point(900 + offX, 1250 + offY));
                    }
                }

                if (_config.ImageQSLMSG != null)
                {
                    gr.DrawString(_config.ImageQSLMSG, drawFontTO_FROM, drawBrush, new Point(140, 1300 + offY));
                }
                using Bitmap original = new Bitmap(image1);
                image1.Dispose();
                original.Save(target, ImageFormat.Jpeg);
                gr.Dispose();
                original.Dispose();
            }
            catch (Exception ex)
            {
                log.Error("Exception in Create_eQSL");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                return "";
            }
            return target;
        }

        /// <summary>
        /// Picks a base image by joining BaseImageFilePath with a name from RandomImageBase. If
        /// that file is missing, one more name is drawn and returned as it is. A missing file then
        /// makes new Bitmap throw, so Create_eQSL returns an empty string.
        /// </summary>
        private string FileToUse(QslCardObject msgObj)
        {
            string st = _config.BaseImageFilePath + _stringFunc.RandomImageBase(_config.ImageFileName);
            if (!File.Exists(st))
            {
                st = _config.BaseImageFilePath + _stringFunc.RandomImageBase(_config.ImageFileName);
            }

            return st;
        }
    }
}
