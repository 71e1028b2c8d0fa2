/*
 * Sets up the main window at startup. It restores the saved screen position, loads the
 * configuration, picks the content panel by logging system and refreshes the opt-out call sign
 * list from an online lookup. It saves its bounds when closing.
 */
using log4net;
using log4net.Config;
using LORVIMEX.Common.Hamradio.Windows;
using LORVIMEX.Crypto.Hamradio;
using QSLCreator;
using QslCreator.Configuration;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

namespace QslCreator.windows
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window
  {
    private ConfigQslCreator _config;

    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private delegate void ObjectDelegate(object obj);

    private readonly string filename = "MainWindow_Persitance.config";

    private readonly WindowRestore winr = new WindowRestore();

    #region Constructor
    public MainWindow()
    {
      // log4net is configured first so the logger used by this class writes from the start.
      XmlConfigurator.Configure();
      InitializeComponent();
      WindowStartPosition();
      // The configuration must be loaded before ExecuteScreenLogic and UpdateOptOutList, because
      // both read _config.
      _config = ConfigFunctions.GetConfig(true);
      ExecuteScreenLogic();
      UpdateOptOutList();
      string version = string.Format("Version {0}", this.AssemblyVersion);
      this.Title = string.Format("eQSl Creator {0}", version);
    }
    #endregion

    #region Properties
    public string AssemblyVersion
    {
      get
      {
        return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
      }
    }
    #endregion

    #region Private Method

    private void UpdateOptOutList()
    {
      string callSign = _config.QRZ_LOOKUP_ID;
      // An empty lookup ID is replaced with a placeholder, so a call sign is still sent,
      // encrypted, to the lookup.
      if(callSign.Equals(""))
      {
        callSign = "Unkown";
      }

      List<OptOut.OptOutObject> optOutList = OptOut.getOnlineIgnoreList(PasswordCrypt.EncryptString(callSign));
      if(optOutList != null)
      {
        // Entries are joined with a trailing comma, so entries A and B give A,B, while a null
        // result leaves the stored list unchanged and saves nothing.
        string ignoreList = "";
        foreach(var element in optOutList)
        {
          ignoreList = ignoreList + element.COL_CALLSIGN + ",";
        }
        _config.OptOutCallSignsList = ignoreList;
        ConfigFunctions.UpdateConfig(_config);
      }
    }

    private void ExecuteScreenLogic()
    {
      // The comparison is exact and case-sensitive, so any other value selects the database
      // controls.
      if(_config.LoggingSystem == "ADIF")
      {
        AdifControls adifControls = new AdifControls();
        ContentArea.Content = adifControls;
      }
      else
      {
        DatabaseControls databaseControl = new DatabaseControls();
        ContentArea.Content = databaseControl;
      }
    }

    private void WindowStartPosition()
    {
      // Only the saved position is applied; the saved size is not used here.
      var bounds = winr.Window_BoundsSave(filename);
      this.Left = bounds.Left;
      this.Top = bounds.Top;
    }
    #endregion

    #region Events 
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // RestoreBounds gives the normal-state bounds, so a maximized or minimized window still
      // saves a usable position.
      winr.Window_Closing(filename, RestoreBounds);
    }
    #endregion
  }
}
