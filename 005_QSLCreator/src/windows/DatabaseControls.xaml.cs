/*
 * Runs the logbook processing screen. It counts records in several states, starts background jobs
 * that send QSLs or fill in email addresses and names from QRZ, and runs an automation mode that
 * processes one record for each UDP listener message. Configuration is loaded at construction and
 * again after the settings dialog closes, and ExecuteScreenLogic applies it to the controls. The
 * counts shown in the text fields drive the confirmation prompts and the count handed to each job,
 * so a count should be refreshed before processing. Jobs report through OnMessageReceived into
 * UpdateLogText, which moves each message onto the UI thread.
 */
using log4net;
using static QslCreator.Common.EventObject;
using QslCreator.Configuration;
using QslCreator.UdpCom;
using QSLCreator;
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;


namespace QslCreator.windows
{
    /// <summary>
    /// Interaktionslogik für DatabaseControls.xaml
    /// </summary>
	public partial class DatabaseControls : UserControl
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Replaced whenever settings are reloaded, and written back to storage each time the date
		/// picker changes.
		/// </summary>
		private QSLCreator.ConfigQslCreator _config;
		/// <summary>
		/// One listener serves the control's whole lifetime; start and stop only enable or disable
		/// it.
		/// </summary>
		private readonly UdpListener _Udp = new UdpListener();
		/// <summary>
		/// Used only by the Do* count methods. Processing jobs build their own LogDatabase with the
		/// message handler attached.
		/// </summary>
		private Database.LogDatabase db = new Database.LogDatabase();

		public DatabaseControls()
		{
			// Loads the log4net settings from the application config before anything here logs.
			log4net.Config.XmlConfigurator.Configure();
			InitializeComponent();
			// Must come before ExecuteScreenLogic, which reads every screen rule from _config.
			this._config = ConfigFunctions.GetConfig(true);
			UpdateLogText(new ConfigStatusMessage("Start Application"));
			ExecuteScreenLogic();
		}

		private void Db_OnMessageReceived(object sender, EventArgs e)
		{
			// Assumes the job always raises LogEventArgs; any other args type throws
			// InvalidCastException here.
			LogEventArgs te = (LogEventArgs)e;
			UpdateLogText(new ConfigStatusMessage(te.Data));
		}
		private void Exit_Button_Click(object sender, RoutedEventArgs e)
		{
			// Ends the whole application, not only this control.
			Application.Current.Shutdown();
		}
		private void Settings_Button_Click(object sender, RoutedEventArgs e)
		{
			SettingsWindow Form2 = new SettingsWindow();
			// Subscribed before ShowDialog, which blocks until closing. The handler reloads the
			// config and the logbook and reapplies the screen rules.
			Form2.Closed += new System.EventHandler(SettingsForm_FormClosed);
			Form2.Owner = Application.Current.MainWindow;
			try
			{
				Form2.ShowDialog();
			}
			catch (Exception ex)
			{
				log.Error("Exception in Settings_Button_Click");
				log.Error(ex.Message);
				log.Error(ex.StackTrace);
			}
		}

		private void SettingsForm_FormClosed(object sender, EventArgs e)
		{
			this._config = ConfigFunctions.GetConfig(true);
			this.db = new Database.LogDatabase();
			ExecuteScreenLogic();
		}

		private void About_Button_Click(object sender, RoutedEventArgs e)
		{
			About f = new About
			{
				Owner = Application.Current.MainWindow
			};
			f.ShowDialog();
		}

		//***********************************
		// Automation start/stop
		//***********************************

		private bool AutomationActive = false;
		Thread UDP_Thread;
		/// <summary>
		/// AutomationActive is the toggle state, and the button label follows it: "Stop" while
		/// running, "Start" while idle.
		/// </summary>
		private void AutomationButton_Click(object sender, RoutedEventArgs e)
		{
			if (AutomationActive)
			{
				AutomationActive = false;
				_Udp.DisableListener();
				AutomationButton.Content = "Start";
				UpdateLogText(new ConfigStatusMessage("Automation Stopped"));
				return;
			}
			else
			{
				AutomationActive = true;
				// The listener is enabled before StartAutomation creates and starts the listening
				// thread.
				_Udp.EnableListener();
				StartAutomation();
				AutomationButton.Content = "Stop";
				UpdateLogText(new ConfigStatusMessage("Automation Started"));
			}
		}

		// stat automation process
		private void StartAutomation()
		{
			// Binds to loopback only, so only programs on this machine can trigger automation.
			// int.Parse throws FormatException for an empty or non-numeric UDPPort, and nothing
			// here catches it.
			IPAddress _ListenAddress = IPAddress.Parse("127.0.0.1");
			int Port = int.Parse(_config.UDPPort);
			// Removing before adding keeps exactly one subscription across stop/start cycles.
			// Removing a handler that isn't attached does nothing.
			_Udp.OnMessageReceived -= UdpOnMessageReceived;
			_Udp.OnMessageReceived += UdpOnMessageReceived;
			// The async lambda becomes an async void ThreadStart, so this thread runs
			// StartListener only up to its first incomplete await; the rest continues elsewhere.
			UDP_Thread = new Thread(async () => await _Udp.StartListener(Port, _ListenAddress));
			UDP_Thread.SetApartmentState(ApartmentState.STA);
			UDP_Thread.Start();

		}

		/// <summary>
		/// QRZ-dependent buttons and count fields follow QRZ_LOOKUP_ENABLED, and the "from" date
		/// picker is visible only for LOG4OM.
		/// </summary>
		private void ExecuteScreenLogic()
		{
			ProcessUnknown.IsEnabled = _config.QRZ_LOOKUP_ENABLED;
			ReProcessNAF.IsEnabled = _config.QRZ_LOOKUP_ENABLED;
			ReProcessNoName.IsEnabled = _config.QRZ_LOOKUP_ENABLED;
			CountUnknowField.IsEnabled = _config.QRZ_LOOKUP_ENABLED;
			ReCountUnknowField.IsEnabled = _config.QRZ_LOOKUP_ENABLED;
			ReCountUnknowName.IsEnabled = _config.QRZ_LOOKUP_ENABLED;
			// Year 1 is DateTime's default value, which means no date was saved, so today is used
			// instead. Setting SelectedDate raises FromDate_SelectedDateChanged, and that handler
			// writes today back to the config.
			if (_config.FromDateDefault.Year != 1)
			{
				this.FromDate.SelectedDate = _config.FromDateDefault;

			}
			else
			{
				this.FromDate.SelectedDate = DateTime.Now;
			}

			// ToUpper makes the match case-insensitive, so "log4om" shows the picker. A null
			// LoggingSystem throws here.
			switch (_config.LoggingSystem.ToUpper())
			{
				case "HRD":
					if(_config.UseAccessDB)
					{
						this.FromDate.Visibility = Visibility.Hidden;
						this.FromDateLabel.Visibility = Visibility.Hidden;
					}
					else
					{
						this.FromDate.Visibility = Visibility.Hidden;
						this.FromDateLabel.Visibility = Visibility.Hidden;
					}
					break;
				case "N1MM":
					this.FromDate.Visibility = Visibility.Hidden;
					this.FromDateLabel.Visibility = Visibility.Hidden;
					break;
				case "LOG4OM":
					this.FromDate.Visibility = Visibility.Visible;
					this.FromDateLabel.Visibility = Visibility.Visible;
					break;
				default:
					this.FromDate.Visibility = Visibility.Hidden;
					this.FromDateLabel.Visibility = Visibility.Hidden;
					break;

			}
		}

		private void CountNew_Click(object sender, RoutedEventArgs e)
		{
			DoCountNew();
		}

		private void DoCountNew()
		{
			int rows = db.ReadCountNewRows();
			CountNewField.Text = rows.ToString();
			UpdateLogText(new ConfigStatusMessage("New records to process found " + rows.ToString()));
		}

		private void CountUnkown_Click(object sender, RoutedEventArgs e)
		{
			DoCountUnknown();
		}
		private void DoCountUnknown()
		{
			// Per the log text, false counts rows with an empty email address and true counts rows
			// marked NOAF.
			int rows = db.ReadCountEmailAddressRows(false);
			CountUnknowField.Text = rows.ToString();
			UpdateLogText(new ConfigStatusMessage("Email Addresses empty found " + rows.ToString()));
		}
		private void CountNoAddressFound_Click(object sender, RoutedEventArgs e)
		{
			DoCountNoAddressFound();
		}
		private void DoCountNoAddressFound()
		{
			int rows = db.ReadCountEmailAddressRows(true);
			ReCountUnknowField.Text = rows.ToString();
			UpdateLogText(new ConfigStatusMessage("Email Addresses NOAF found " + rows.ToString()));
		}

		/// <summary>
		/// Messages are written to the log box only when the config is invalid; a valid config is
		/// silent.
		/// </summary>
		private bool DoCheckConfig()
		{
			ConfigStatus status = ConfigFunctions.IsConfigValid();
			if (status.isValid == false)
			{
				foreach (ConfigStatusMessage msgs in status.msgs)
				{
					UpdateLogText(msgs);
				}
			}
			return status.isValid;
		}

		/// <summary>
		/// top is the count text passed unchanged to ProcessNewData as the record limit.
		/// </summary>
		private void ProcessNewRecords(string top)
		{
			if(_config.DebugMode)
			{
				log.Info(MethodBase.GetCurrentMethod().Name);
			}
			try
			{
				if (DoCheckConfig())
				{
					// This local shadows the db field, so each run gets a fresh instance whose
					// messages reach the log box.
					var db = new Database.LogDatabase();
					db.OnMessageReceived += Db_OnMessageReceived;

					if (MessageBox.Show("Do you want to sent " + CountNewField.Text + " QSL's?", "Sent QSLs", MessageBoxButton.OKCancel, MessageBoxImage.Information).Equals(MessageBoxResult.OK))
					{
						// Only the exact text "0" is treated as nothing to do; any other text,
						// including an empty field, starts the job.
						if (CountNewField.Text.Equals("0"))
						{
							UpdateLogText(new ConfigStatusMessage("No records to process"));
						}
						else
						{

							// The job runs on its own thread and the method returns at once.
							// Exceptions thrown inside that thread are not caught by the
							// surrounding try.
							Thread ProcessNewRecord = new Thread(() => db.ProcessNewData(top));

							ProcessNewRecord.SetApartmentState(ApartmentState.STA);
							ProcessNewRecord.Start();
						}
					}


				}
			}
			catch (Exception ex)
			{
				log.Error("Exception in ProcessNewRecords");
				log.Error(ex.Message);
				log.Error(ex.StackTrace);
			}
		}

		private void ProcessNew_Click(object sender, RoutedEventArgs e)
		{
			// For example, if the last refresh showed 12, "12" is passed on as top.
			string maxrecords = CountNewField.Text;
			ProcessNewRecords(maxrecords);

		}

		private void ProcessUnknown_ClickAsync(object sender, RoutedEventArgs e)
		{
			UpdateEmailsFromQRZAsync(false);
		}

		private void ReProcessNAF_ClickAsync(object sender, RoutedEventArgs e)
		{
			UpdateEmailsFromQRZAsync(true);
		}

		/// <summary>
		/// retry chooses both the count field (NOAF recount when true, empty-address count when
		/// false) and the flag passed to RetrieveEmailAddressFromQrz.
		/// </summary>
		private void UpdateEmailsFromQRZAsync(bool retry)
		{
			if (_config.DebugMode)
			{
				log.Info(MethodBase.GetCurrentMethod().Name);
			}
			try
			{
				var db = new Database.LogDatabase();
				db.OnMessageReceived += Db_OnMessageReceived;
				string count;
				if (retry)
				{
					count = ReCountUnknowField.Text;
				}
				else
				{
					count = CountUnknowField.Text;
				}
				if (MessageBox.Show("Do you want to update " + count + " records with an email address found on QRZ?", "Update unknown addresses", MessageBoxButton.OKCancel, MessageBoxImage.Information).Equals(MessageBoxResult.OK))
				{
					if (count.Equals("0"))
					{
						UpdateLogText(new ConfigStatusMessage("No records to process"));
					}
					else
					{
						UpdateLogText(new ConfigStatusMessage("Start Update Email Addresses"));
						Thread ProcessNewRecord = new Thread(() => db.RetrieveEmailAddressFromQrz(count, retry));
						ProcessNewRecord.SetApartmentState(ApartmentState.STA);
						ProcessNewRecord.Start();
					}
				}
			}
			catch (Exception ex)
			{
				log.Error("Exception on UpdateEmailsFromQRZAsync");
				log.Error(ex.Message);
				log.Error(ex.StackTrace);
			}
		}

		/// <summary>
		/// Takes Object so it matches ObjectDelegate. Off the UI thread, Dispatcher.Invoke blocks
		/// the caller and re-enters this method on the UI thread, where CheckAccess returns true.
		/// </summary>
		private void UpdateLogText(Object obj)
		{
			// *******************************************************
			// Always check if call is called from DelegateTread
			// *******************************************************
			if (!this.Dispatcher.CheckAccess())
			{
				this.Dispatcher.Invoke(new ObjectDelegate(UpdateLogText), new object[] { obj });
			}
			else
			{
				// *******************************************************
				// Actual Alter Any GUI Elements
				// ******************************************************
				try
				{
					// A non-ConfigStatusMessage argument throws InvalidCastException, which is
					// logged below, and nothing is appended.
					ConfigStatusMessage msg = (ConfigStatusMessage)obj;
					string LogText = msg.msg;
					if (msg.err == true)
					{
						LogText = LogText + " - ERROR";
					}
					LoggingBox.AppendText(LogText + Environment.NewLine);
					// Focus, caret and scroll keep the newest line in view.
					LoggingBox.Focus();
					LoggingBox.CaretIndex = LoggingBox.Text.Length;
					LoggingBox.ScrollToEnd();
				}
				catch (Exception ex)
				{
					log.Error("Exception on UpdateLogText");
					log.Error(ex.Message);
					log.Error(ex.StackTrace);
				}

			}
		}

		/// <summary>
		/// Raised from the listener's side. Every message starts a separate thread with its own
		/// LogDatabase that processes "1" record, so messages arriving close together run in
		/// parallel.
		/// </summary>
		private void UdpOnMessageReceived(object sender, EventArgs e)
		{

			var db = new Database.LogDatabase();
			db.OnMessageReceived += Db_OnMessageReceived;
			Thread ProcessNewRecord = new Thread(() => db.ProcessNewData("1"));
			ProcessNewRecord.SetApartmentState(ApartmentState.STA);
			ProcessNewRecord.Start();
		}

		private void CountNoNameFound_Click(object sender, RoutedEventArgs e)
		{
			DoCountNoNameFound();
		}

		private void DoCountNoNameFound()
		{
			// Fills ReCountUnknowName, which ProcessEmptyNameRecords reads as its count and prompt
			// value.
			int rows = db.ReadCountNoNames();
			ReCountUnknowName.Text = rows.ToString();
			UpdateLogText(new ConfigStatusMessage("Records with Empty name " + rows.ToString()));
		}

		private void ReProcessNoName_ClickAsync(object sender, RoutedEventArgs e)
		{
			ProcessEmptyNameRecords();
		}

		private void ProcessEmptyNameRecords()
		{
			if (_config.DebugMode)
			{
				log.Info(MethodBase.GetCurrentMethod().Name);
			}
			try
			{
				var db = new Database.LogDatabase();
				db.OnMessageReceived += Db_OnMessageReceived;
				string count;
				count = ReCountUnknowName.Text;
				
				if (MessageBox.Show("Do you want to update " + count + " records with the fullname found on QRZ?", "Update empty names", MessageBoxButton.OKCancel, MessageBoxImage.Information).Equals(MessageBoxResult.OK))
				{
					if (count.Equals("0"))
					{
						UpdateLogText(new ConfigStatusMessage("No records to process"));
					}
					else
					{
						UpdateLogText(new ConfigStatusMessage("Start Update Names"));
						Thread ProcessNewRecord = new Thread(() => db.RetrieveNAMEFromQrz(count));
						ProcessNewRecord.SetApartmentState(ApartmentState.STA);
						ProcessNewRecord.Start();
					}
				}
			}
			catch (Exception ex)
			{
				log.Error("Exception on UpdateEmailsFromQRZAsync");
				log.Error(ex.Message);
				log.Error(ex.StackTrace);
			}
		}

		/// <summary>
		/// Reloads the config and then refreshes all four counts through the db field. Screen rules
		/// are not reapplied here.
		/// </summary>
		private void RefreshCount_Click(object sender, RoutedEventArgs e)
		{
			this._config = ConfigFunctions.GetConfig(true);
			DoCountNew();
			DoCountUnknown();
			DoCountNoAddressFound();
			DoCountNoNameFound();
		}

		/// <summary>
		/// Fires for user picks and for the assignment in ExecuteScreenLogic. A cleared picker has
		/// no value, so nothing is saved.
		/// </summary>
		private void FromDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
		{
			if (FromDate.SelectedDate.HasValue)
			{
				_config.FromDateDefault = FromDate.SelectedDate.Value;
				ConfigFunctions.UpdateConfig(_config);
			}
		}

		/// <summary>
		/// Signature used by Dispatcher.Invoke in UpdateLogText.
		/// </summary>
		private delegate void ObjectDelegate(Object obj);
	}
}
