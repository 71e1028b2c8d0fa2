/*
 * Looks up a callsign in an online XML lookup service and shows the record, with distance and
 * bearing from the user's own station when that is known. The constructor restores the window
 * position, blanks the labels and reads the settings; each search clears the labels and goes
 * through GetCallSign. GetCallSign logs in through doLogin whenever isOnline is false, which
 * reloads the settings, opens a QrzSession, keeps its key in xmlSession and looks up the account's
 * own call to set myPosLat, myPosLon and CanCalculateDistance. Record lookups need qrzSession and
 * xmlSession from a login, so doLogin must run first.
 */
using LORVIMEX.Calc.Hamradio;
using LORVIMEX.Common.Hamradio.Windows;
using LORVIMEX.Crypto.Hamradio;
using LORVIMEX.OnlineLogs.Hamradio.QRZ;
using QslCreator.Configuration;
using System;
using System.Data;
using System.Diagnostics;
using System.Web;
using System.Windows;
using System.Windows.Controls;

namespace QrzLookup
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    /// 
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Own station position from GetMyLocation; read only while CanCalculateDistance is true.
        /// </summary>
        private double myPosLat;
        private double myPosLon;
        /// <summary>
        /// Replaced by the stored URL in LoadConfig, which the constructor calls.
        /// </summary>
        public string dburl = "https://xmldata.qrz.com/xml/current/";
        public string username = "";
        public string password = "";

        public bool isOnline = false;
        /// <summary>
        /// Key of the last login, passed with every record lookup.
        /// </summary>
        public string xmlSession = "";
        public string xmlError = "";
        public string xmlMessage = "";

        public bool CanCalculateDistance = false;
        private ConfigQrzLookup _Config;

        private readonly string filename = "MainWindow_Persitance.config";
        private const string V = "MainWindow_Persitance.config";
        private readonly WindowRestore winr = new WindowRestore();


        private QrzSession qrzSession;

        public MainWindow()
        {
            InitializeComponent();
            WindowStartPosition();
            clearGroup();
            LoadConfig();

        }

        
        private void WindowStartPosition()
        {

            // Only Left and Top of the returned rectangle are applied; width and height stay as
            // they are.
            System.Windows.Rect r = winr.Window_BoundsSave(filename);

            this.Left = r.Left;
            this.Top = r.Top;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // RestoreBounds gives the normal-state bounds, so a maximized or minimized window
            // still stores a usable position.
            winr.Window_Closing(filename, RestoreBounds);
        }



        private void LoadConfig()
        {
            // The password is kept encrypted in the settings and decrypted here; doLogin calls
            // this too, so values saved in Settings count at the next login.
            _Config = ConfigFunctions.GetQrzLookupConfig();
            dburl = _Config.QrzLookupURL;
            username = _Config.QrzAccountName;
            password = PasswordCrypt.Decrypt(_Config.QrzAccountpw);
        }

        private void Exit_Button_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        private void Settings_Button_Click(object sender, RoutedEventArgs e)
        {
            
            windows.Settings settings = new windows.Settings(this);

            settings.ShowDialog();
            // The next search logs in again, with what was saved there.
            isOnline = false;
        }

        private void About_Button_Click(object sender, RoutedEventArgs e)
        {
            windows.About about = new windows.About();
            about.ShowDialog();
        }

      


        private void Search_Click(object sender, RoutedEventArgs e)
        {
            clearGroup();
            GetCallSign(CALLTOSEARH.Text.ToString().Trim());
        }

        /// <summary>
        /// The "--" placeholder in Call is what BROWSER_Click checks to tell that no record is
        /// shown.
        /// </summary>
        private void clearGroup()
        {
            status.Content = "--";
            Call.Content = "--";
            Fullname.Content = "--";
            addr1.Content = "--";
            addr2.Content = "--";
            addr3.Content = "--";
            CQ.Content = "--";
            ITU.Content = "--";
            Grid.Content = "--";
            lat.Content = "--";
            lon.Content = "--";

            distance.Content = "--";
            qslmng.Content = "--";
            email.Content = "--";

        }

        public bool doLogin()
        {
            LoadConfig();
            // For username abc and password "p w" the query becomes ?username=abc;password=p+w,
            // since UrlEncode turns a space into a plus sign.
            string baseURL = dburl + "?username=" + HttpUtility.UrlEncode(username) + ";" + "password=" + HttpUtility.UrlEncode(password);
            qrzSession = new QrzSession();

            DataRow r = qrzSession.GetQrzSession(baseURL);
            
            if (r != null)
            {
                xmlSession = qrzSession.QRZField(r, "Key");
                if (xmlSession.Equals(""))
                {
                    qrzSession.QRZField(r, "Error");
                }
            }

            // Login counts as successful only if a non-empty key came back.
            if (xmlSession.Length > 0)
            {
                isOnline = true;
            }
            else
            {
                isOnline = false;
            }

            if (isOnline)
            {
                // The account name doubles as the own callsign for the distance origin; this
                // lookup runs once per login.
                GetMyLocation(username);
                status.Content = "Login OK";
                return true;
            }
            else
            {
                status.Content = "Login Failed - Check Settings";
                return false;
            }
        }

        private void GetCallSign(string cs)
        {
            // Login is attempted on the first search and retried on every search until it
            // succeeds, and again after a Not Found or a visit to Settings.
            if (!isOnline)
            {
                isOnline = doLogin();
            }

            if (isOnline)
            {


                // Calls of one or two characters do nothing more: the labels keep "--" and status
                // keeps "--" or the login message.
                if (cs.Length > 2)
                {

                    QrzRecord data = qrzSession.GetRecord(xmlSession, cs);

                    if (data.Success)
                    {
                        ShowData(data);
                        status.Content = "Found";
                        return;
                    }

                    status.Content = "Not Found";
                    // The session key may have expired: the next search logs in anew.
                    isOnline = false;
                }
                else
                {
                    return;
                }
            }
            else
            {
                status.Content = "Login Failed - Check Settings";
            }
        }





        /// <summary>
        /// Any failure here, an own call not found included, only disables distance; login still
        /// counts as successful.
        /// </summary>
        public void GetMyLocation(string cs)
        {
            try
            {
                QrzRecord data = qrzSession.GetRecord(xmlSession, cs);
                // Read before Success is known; ShowData uses them only when CanCalculateDistance
                // is true.
                myPosLat = data.latDbl;
                myPosLon = data.lonDbl;
                // Without a position for the own call there is nothing to measure from.
                CanCalculateDistance = data.Success;
            }
            catch (Exception)
            {
                CanCalculateDistance = false;
            }


        }


        private void ShowData(QrzRecord qrzR)
        {
            // GetCallSign sets "Found" right after this returns.
            status.Content = "";
            Call.Content = qrzR.CallSign;
            Fullname.Content = qrzR.fName + " " + qrzR.lName;
            addr1.Content = qrzR.addr1;
            // Parts are joined with spaces, so empty fields leave extra spaces.
            addr2.Content = qrzR.addr2 + " " + qrzR.State + " " + qrzR.Zip;
            addr3.Content = qrzR.Country;
            CQ.Content = qrzR.cqzone;
            ITU.Content = qrzR.ituzone;
            Grid.Content = qrzR.grid;
            lat.Content = qrzR.lat + " Lat";
            lon.Content = qrzR.lon + " Lon";
            email.Content = qrzR.Emailaddress;
            qslmng.Content = qrzR.qslmngr;

            if (CanCalculateDistance)
            {
                try
                {
                    double dist = LocationCalc.CalcDistance(new Coordinates(myPosLat, myPosLon), new Coordinates(qrzR.latDbl, qrzR.lonDbl));
                    int bearing = LocationCalc.CalcBearing(new Coordinates(myPosLat, myPosLon), new Coordinates(qrzR.latDbl, qrzR.lonDbl));

                    // dist is rounded to whole kilometres: 1234.6 with a bearing of 47 shows as
                    // "1235 km / 47 Deg".
                    distance.Content = dist.ToString("0") + " km / " + bearing.ToString() + " Deg";
                }
                catch (Exception)
                {
                    // A failed calculation blanks only the distance; the rest of the record stays
                    // shown.
                    distance.Content = "";
                }
            }

            // The search box is cleared only after a record is found, so a Not Found call stays
            // for another try.
            CALLTOSEARH.Text = "";
        }

        private void BROWSER_Click(object sender, RoutedEventArgs e)
        {
            if (!Call.Content.Equals("--"))
            {
                // Opens the service's web profile page for the call now shown.
                System.Diagnostics.Process.Start(new ProcessStartInfo("https://www.qrz.com/lookup/" + Call.Content));

                e.Handled = true;
            }
        }
    }
}
