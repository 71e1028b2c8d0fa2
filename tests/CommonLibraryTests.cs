using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using log4net.Config;
using LORVIMEX.Calc.Hamradio;
using LORVIMEX.Common.Hamradio;
using LORVIMEX.Common.Hamradio.VersionHelpers;
using LORVIMEX.Common.Hamradio.Windows;
using LORVIMEX.Common.Hamradio.WindowsFolders;
using LORVIMEX.Graphics.Hamradio;
using LORVIMEX.NetworkLib.Hamradio.ApiHelper;
using LORVIMEX.NetworkLib.Hamradio.Common;
using Xunit;

namespace Hamradio.Tests
{
    /// <summary>
    /// The maker's libraries written here: 008 Common, 010 Calc, 011 NetworkLib, 012 Graphics.
    /// </summary>
    public class CommonLibraryTests
    {
        [Fact]
        public void VersionCheckSaysNewerOnlyForAnOlderRunningVersion()
        {
            var checker = new VersionChecker();
            string url = "http://www.hamtools.example/hamtools/versionfileQslCreator.xml";
            Assert.True(checker.IsNewerVersionAvaliableByCurrentVersion(url, new Version(0, 9, 0, 0)));
            Assert.False(checker.IsNewerVersionAvaliableByCurrentVersion(url, new Version(1, 0, 0, 0)));
            Assert.False(checker.IsNewerVersionAvaliableByCurrentVersion("http://hamtools.example/hamtools/missing.xml", new Version(0, 1)));
        }

        [Fact]
        public void FolderIsWritableOnlyWhenItExists()
        {
            string folder = StandIns.NewTempFolder();
            Assert.True(CommomFolderOperations.IsFolderWritable(folder));
            Assert.Empty(Directory.GetFiles(folder));
            Assert.False(CommomFolderOperations.IsFolderWritable(Path.Combine(folder, "missing")));
        }

        [Fact]
        public void WindowBoundsComeBackAsStored()
        {
            var restore = new WindowRestore();
            string file = Guid.NewGuid().ToString("N") + ".config";
            Assert.Equal(WindowRestore.DefaultBounds, restore.Window_BoundsSave(file));
            var bounds = new System.Windows.Rect(12.5, 40, 640, 480);
            restore.Window_Closing(file, bounds);
            Assert.Equal(bounds, restore.Window_BoundsSave(file));
        }

        [Fact]
        public void LogFilesAreFoundByAppenderName()
        {
            XmlConfigurator.Configure(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QslCreator.exe.config")));
            Assert.EndsWith("QslCreator.log", GlobalLogging.GetLogFileName("QslCreator.App"));
            Assert.EndsWith("QslCreatorSent.log", GlobalLogging.GetLogFileName("QslCreatorSentLog"));
            Assert.Equal("", GlobalLogging.GetLogFileName("NoSuchAppender"));
            List<string> all = GlobalLogging.GetAllAppenders();
            Assert.Equal(2, all.Count);
            Assert.Contains(all, a => a.StartsWith("QslCreatorSentLog : ") && a.EndsWith("QslCreatorSent.log"));
        }

        [Fact]
        public void DistanceAndBearingWestwardsStayWithin0To359()
        {
            var berlin = new Coordinates(52.52, 13.405);
            var newington = new Coordinates(41.7147, -72.7272);
            Assert.Equal(6231, Math.Round(LocationCalc.CalcDistance(berlin, newington)));
            Assert.Equal(296, LocationCalc.CalcBearing(berlin, newington));
            Assert.Equal(47, LocationCalc.CalcBearing(newington, berlin));
            Assert.Equal(0, LocationCalc.CalcDistance(berlin, berlin));
        }

        [Fact]
        public void PortCheckTellsOpenFromClosed()
        {
            Assert.True(NetWorkHelper.IsNetworkPortOpen(StandIns.SmtpHost, StandIns.SmtpPort));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Assert.False(NetWorkHelper.IsNetworkPortOpen("127.0.0.1", freePort));
        }

        public class CallSignEntry
        {
            public string COL_CALLSIGN { get; set; }
        }

        [Fact]
        public void JsonRequestIsReadIntoTheAskedType()
        {
            List<CallSignEntry> list = ApiWebRequestHelper.GetJsonRequest<List<CallSignEntry>>("http://hamtools.example/hamtools/optout/getoptout.php?key=k&euc=e");
            Assert.Equal(new[] { "OH2OPT" }, list.Select(e => e.COL_CALLSIGN));
            Assert.ThrowsAny<Exception>(() => ApiWebRequestHelper.GetJsonRequest<List<CallSignEntry>>("http://hamtools.example/hamtools/missing.php"));
        }

        [Fact]
        public void CardImagesAreCheckedForJpegAndSize()
        {
            string folder = StandIns.NewTempFolder();
            string card = Path.Combine(folder, "card.jpg");
            string small = Path.Combine(folder, "small.jpg");
            string png = Path.Combine(folder, "card.png");
            StandIns.MakeJpeg(card, 1700, 1300, Color.Navy);
            StandIns.MakeJpeg(small, 800, 600, Color.Navy);
            using (var bmp = new Bitmap(1700, 1300))
            {
                bmp.Save(png, ImageFormat.Png);
            }
            // 300 dots per inch in the JFIF header: units 1, then X and Y density
            byte[] jpeg = File.ReadAllBytes(card);
            Assert.Equal("JFIF", System.Text.Encoding.ASCII.GetString(jpeg, 6, 4));
            jpeg[13] = 1; jpeg[14] = 1; jpeg[15] = 44; jpeg[16] = 1; jpeg[17] = 44;
            File.WriteAllBytes(card, jpeg);

            Assert.True(CommonGraphFunctions.HasJpegHeader(card));
            Assert.True(CommonGraphFunctions.HasJpegCorrectSize(card));
            Assert.True(CommonGraphFunctions.HasJpegHeader(small));
            Assert.False(CommonGraphFunctions.HasJpegCorrectSize(small));
            Assert.False(CommonGraphFunctions.HasJpegHeader(png));
            Assert.Equal(300, CommonGraphFunctions.GetImageDPI(card));
        }
    }
}
