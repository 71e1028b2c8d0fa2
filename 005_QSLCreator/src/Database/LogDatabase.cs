/*
 * Reads QSO records from one logbook database chosen by configuration, fills in missing e-mail
 * addresses and operator names through a QRZ session, e-mails QSL cards and writes each contact's
 * QSL status back. The "HRD" setting uses either an OLE DB Access file or a MySQL/MariaDB server,
 * and "N1MM" and "LOG4OM" each use a SQLite file. Every public entry point switches on the
 * upper-cased LoggingSystem value, builds SQL from the string fragment fields and hands it to a
 * backend-specific private method. Most of those methods open a fresh connection and assign it to
 * a shared connection field, so the fields hold only the latest connection. Progress text goes to
 * OnMessageReceived through SendUpdate, and one line per mailed or skipped contact goes to the
 * "SentLogger" log. For "N1MM", PrepareN1MMDatabaseStructure creates a companion DXQSL table and
 * QSLOverview view, and SyncN1MMLogEntries copies new DXLOG contacts into DXQSL before reads.
 */
using log4net;
using log4net.Core;
using MySql.Data.MySqlClient;
using LORVIMEX.Adif.HamRadio;
using LORVIMEX.Common.Hamradio;
using LORVIMEX.OnlineLogs.Hamradio.QRZ;
using LogEventArgs = QslCreator.Common.EventObject.LogEventArgs;
using QslCreator.Configuration;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Reflection;
using QslCreator.Common;
using QSLCreator.Common;
using System.Globalization;

namespace QslCreator.Database
{
    /// <summary>
    /// 
    /// Singleton class to create log database access
    /// Supports MySql, Access and SQLite
    /// See Configuration on where to find the database
    /// 
    /// </summary>
    public class LogDatabase
    {
		#region Events

		/// <summary>
		/// Raised only by SendUpdate with a LogEventArgs whose EventText is "UPDATE" and whose Data
		/// is a short progress text; if no handler is attached, the null-conditional invoke drops
		/// the message.
		/// </summary>
		public event EventHandler OnMessageReceived;

        #endregion Events

        #region Private Members

        /// <summary>
        /// Last argument object built by SendUpdate; a new instance is created for every message,
        /// so a handler that keeps its argument is not affected by later messages.
        /// </summary>
        private QslCreator.Common.EventObject.LogEventArgs _agr;

        /// <summary>
        /// Loaded in the constructor and reloaded by ReadCountNewRows and ReadCountNoNames.
        /// Reloading does not rebuild _connString, which is readonly and fixed at construction, so
        /// only settings read per call (LoggingSystem, UseAccessDB, UseV5StyleDB, FromDateDefault,
        /// DebugMode) pick up changes.
        /// </summary>
        public QSLCreator.ConfigQslCreator _config;

        /// <summary>
        /// Overwritten by each Access method's using statement; after the block it still references
        /// the disposed connection.
        /// </summary>
        private OleDbConnection _access_connection;

        /// <summary>
        /// Overwritten by each MariaDB method's using statement; the using disposes the object
        /// created at entry even if a nested call reassigns this field meanwhile.
        /// </summary>
        private MySqlConnection _mysql_connection;

        /// <summary>
        /// Shared by every SQLite method for both the N1MM and the LOG4OM files; each call replaces
        /// it with a new connection.
        /// </summary>
        private SQLiteConnection _sqlite_connection;

        /// <summary>
        /// Diagnostic logger named after this class; method-entry lines go here only when DebugMode
        /// is on.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Separate named logger that receives exactly one line per contact from UpdateSentLog:
        /// sent, failed or skipped for opt-out.
        /// </summary>
        private static readonly ILog Sent_log = LogManager.GetLogger("SentLogger");

        /// <summary>
        /// Lock object that makes the lazy creation in Instance run at most once when several
        /// threads ask at the same time.
        /// </summary>
        private static readonly object _Padlock = new object();

        /// <summary>
        /// Stays null until the first read of Instance; the public constructor can still create
        /// further independent objects.
        /// </summary>
        private static LogDatabase _instance = null;

        /// <summary>
        /// Created once with the configured QRZ user and password; the lookup methods call Login
        /// once per run, just before the first GetQrzEmail or GetQrzFullname call and only when the
        /// query returned rows.
        /// </summary>
        private readonly QrzSession _qrzAccess;
        /// <summary>
        /// Companion table for the "N1MM" log: one row per contact, keyed by the pair (TS, Call),
        /// holding the e-mail address and QSL-sent flags. Inserting the same timestamp and call
        /// twice violates the primary key.
        /// </summary>
        private string SQLite_Create_DXQSL_Table = "CREATE TABLE `DXQSL`(`TS` DATETIME NOT NULL,`Call` VARCHAR(15) NOT NULL,`COL_EMAIL` VARCHAR(35),`COL_QSL_SENT` VARCHAR(2),`COL_QSL_SENT_VIA` VARCHAR(2), PRIMARY KEY (`TS`, `Call`) )";

        /// <summary>
        /// Index on the contact timestamp alone, created together with the table.
        /// </summary>
        private string SQLite_Create_Index1 = "CREATE INDEX [QSL2] ON DXQSL ([TS])";

        /// <summary>
        /// Composite index matching the (TS, Call) lookups used by the DXQSL update statements.
        /// </summary>
        private string SQLite_Create_Index2 = "CREATE INDEX [QSL1] ON [DXQSL]([TS] ASC,[Call] ASC)";

        /// <summary>
        /// Joins each DXLOG contact to its DXQSL row on equal CALL and TS and exposes only rows
        /// still flagged "N", renaming DXLOG.Name to COL_NAME. The "N1MM" queries read FROM this
        /// view, so a contact marked "Y" disappears from every later count and lookup.
        /// </summary>
        private string SQLite_Create_View1 = "CREATE VIEW `QSLOverview` AS SELECT LOG.CALL, LOG.TS, LOG.Mode,LOG.Freq,LOG.SNT,LOG.RCV,LOG.BAND,LOG.Operator,LOG.Name AS COL_NAME, QSL.COL_EMAIL, QSL.COL_QSL_SENT, QSL.COL_QSL_SENT_VIA FROM DXLOG AS LOG JOIN DXQSL AS QSL WHERE (LOG.CALL=QSL.CALL AND LOG.TS=QSL.TS) AND QSL.COL_QSL_SENT=\"N\"";

        /// <summary>
        /// Left outer join that returns DXLOG contacts with no DXQSL partner yet (QSL.CALL is
        /// NULL); SyncN1MMLogEntries inserts one DXQSL row for each.
        /// </summary>
        private string SQLite_NonSyncQSO = "SELECT LOG.CALL, LOG.TS FROM DXLOG AS LOG LEFT OUTER JOIN DXQSL AS QSL on (LOG.CALL=QSL.CALL AND LOG.TS=QSL.TS) where QSL.CALL is NULL";

        /// <summary>
        /// Returns a row only when a table named DXQSL exists in the SQLite catalog; CheckN1MMTable
        /// turns "any row" into true.
        /// </summary>
        private string SQLite_CheckTable = "SELECT name FROM sqlite_master WHERE type='table' AND name='DXQSL'";

        /// <summary>
        /// Same catalog check for the QSLOverview view, used by CheckN1MMView1.
        /// </summary>
        private string SQLite_CheckView = "SELECT name FROM sqlite_master WHERE type='view' AND name='QSLOverview'";

        #region Non-Instanced Variables

        /// <summary>
        /// Access puts the row limit right after SELECT, e.g. "SELECT TOP 25 COL_PRIMARY_KEY, ...",
        /// so callers insert it before the field list.
        /// </summary>
        private string SQL_Access_Top = "TOP ";

        /// <summary>
        /// MySQL/MariaDB put the limit after the WHERE clause, e.g. "... COL_QSL_SENT='N')LIMIT
        /// 25", so callers append it at the end.
        /// </summary>
        private string SQL_Maria_Top = "LIMIT ";

        /// <summary>
        /// Fragments are joined in the order SELECT, fields, FROM, WHERE, limit; the trailing
        /// spaces inside the fragments act as the separators between them.
        /// </summary>
        private string SQL_SelectCount = "SELECT COUNT(*) ";

        private string SQL_SelectFields = "SELECT ";

        /// <summary>
        /// Contact table read and updated on both HRD backends, Access and MariaDB.
        /// </summary>
        private string SQL_FromTable = "FROM TABLE_HRD_CONTACTS_V01 ";

        /// <summary>
        /// Full field list; COL_CALL must stay second because the Access and MariaDB lookup loops
        /// read the call sign by column index 1.
        /// </summary>
        private string SQL_FieldsToRetrieve = "COL_PRIMARY_KEY, COL_CALL, COL_BAND, COL_EMAIL,COL_FREQ, COL_FREQ_RX, COL_MODE, COL_SUBMODE, COL_OWNER_CALLSIGN, COL_OPERATOR, COL_QSL_SENT, COL_RST_RCVD, COL_RST_SENT, COL_STATION_CALLSIGN, COL_TIME_ON, COL_PROP_MODE, COL_BAND_RX, COL_SAT_NAME ";

        /// <summary>
        /// Same list without COL_SUBMODE; chosen when UseV5StyleDB is set, and the readers then set
        /// SubMode to an empty string instead of reading the column.
        /// </summary>
        private string SQL_FieldsToRetrieveV5 = "COL_PRIMARY_KEY, COL_CALL, COL_BAND, COL_EMAIL,COL_FREQ, COL_FREQ_RX, COL_MODE, COL_OWNER_CALLSIGN, COL_OPERATOR, COL_QSL_SENT, COL_RST_RCVD, COL_RST_SENT, COL_STATION_CALLSIGN, COL_TIME_ON, COL_PROP_MODE, COL_BAND_RX, COL_SAT_NAME ";

        /// <summary>
        /// Contacts ready to mail: an address that is not NULL and not the "No Address Found"
        /// placeholder, and QSL not yet sent. An empty-string address still passes this filter.
        /// </summary>
        private string SQL_WhereNew = "WHERE (COL_EMAIL IS NOT NULL AND COL_EMAIL <> 'No Address Found' AND COL_QSL_SENT='N')";

        /// <summary>
        /// First-pass lookup set: no address at all (NULL or empty) and QSL not yet sent.
        /// </summary>
        private string SQL_WhereEmptyEmail = "WHERE ((COL_EMAIL IS NULL OR COL_EMAIL = '') AND (COL_QSL_SENT = 'N')) ";

        /// <summary>
        /// Retry set: rows whose address was set to the placeholder by an earlier lookup, still
        /// unsent; UpdateEmailAddressById_MariaDB also writes this placeholder for over-long
        /// addresses.
        /// </summary>
        private string SQL_WhereNAFEmail = "WHERE ((COL_EMAIL = 'No Address Found') AND (COL_QSL_SENT = 'N')) ";

        /// <summary>
        /// Rows without a name, whatever their QSL state; the "N1MM" queries reuse it against the
        /// view's COL_NAME column.
        /// </summary>
        private string SQL_WhereNoName = "WHERE (COL_NAME ='' OR COL_NAME IS NULL) ";

        private string SQL_updateEmailAddressByID = "UPDATE TABLE_HRD_CONTACTS_V01 SET COL_EMAIL =";

        private string SQL_updateFullnameByID = "UPDATE TABLE_HRD_CONTACTS_V01 SET COL_NAME =";

        private string SQL_UpdateStatusByID = "UPDATE TABLE_HRD_CONTACTS_V01 SET COL_QSL_SENT =";

        /// <summary>
        /// Second half of the status update: after the status value, it also sets the send method
        /// to 'E' and the QSL sent date, whose parameter is appended after this text.
        /// </summary>
        private string SQL_UpdateStatusByID2 = ",COL_QSL_SENT_VIA ='E', COL_QSLSDATE=";

        /// <summary>
        /// Row selector on the HRD primary key; callers append the key parameter after the "=".
        /// </summary>
        private string SQL_PrimaryKey = "WHERE TABLE_HRD_CONTACTS_V01.COL_PRIMARY_KEY =";

        /// <summary>
        /// "N1MM" reads go through the QSLOverview view, not the raw tables.
        /// </summary>
        private string SQL_SQLite_FromTable = "FROM QSLOverview ";

        /// <summary>
        /// Same "ready to mail" filter as SQL_WhereNew, applied to the view's columns.
        /// </summary>
        private string SQL_SQLite_WhereNew = "WHERE (COL_EMAIL IS NOT NULL AND COL_EMAIL <> 'No Address Found' AND COL_QSL_SENT='N') ";

        /// <summary>
        /// Column names as exposed by QSLOverview; ProcessNewData_SQLiteDB reads them back by name.
        /// </summary>
        private string SQL_SQLite_FieldsToRetrieve = "Call, TS, Mode, Freq, SNT, RCV, Band, Operator, COL_EMAIL, COL_QSL_SENT, COL_QSL_SENT_VIA ";

        /// <summary>
        /// Status update on DXQSL; callers append the status parameter and the COL_QSL_SENT_VIA
        /// assignment.
        /// </summary>
        private string SQL_SQLite_UpdateStatusByID = "UPDATE DXQSL SET COL_QSL_SENT =";

        /// <summary>
        /// Despite its name, this fragment sets COL_EMAIL; UpdateEmailAddressById_SQLiteDB uses it
        /// to store an address found on QRZ.
        /// </summary>
        private string SQL_SQLite_UpdateStatusByEmail = "UPDATE DXQSL SET COL_EMAIL =";

        /// <summary>
        /// DXQSL rows are addressed by the pair TS and CALL; the timestamp text bound here has to
        /// match the stored text for the row to be found.
        /// </summary>
        private string SQL_SQLite_PrimaryKey1 = "WHERE DXQSL.TS =";

        private string SQL_SQLite_PrimaryKey2 = "AND DXQSL.CALL =";

        private string SQL_SQLite_Top = "LIMIT ";

        /// <summary>
        /// "LOG4OM" reads the Log table directly.
        /// </summary>
        private string LOG4OM_SQLite_FromTable = "FROM Log ";

        /// <summary>
        /// qsoconfirmations is a JSON array of confirmation entries; the LOG4OM methods query and
        /// rewrite it with SQLite's json_each, json_extract and json_set.
        /// </summary>
        private string LOG4OM_SQLite_FieldsToRetrieve = "qsoid,callsign,band,email,freq,freqrx,mode,ownercallsign,operator,qsoconfirmations, rstrcvd,rstsent,stationcallsign,qsodate,propmode,bandrx,satname ";

        /// <summary>
        /// Replaces the whole qsoconfirmations value; UpdateQslStatusById_LOG4OM_SQLiteDB first
        /// builds the new JSON text and then writes it with this statement.
        /// </summary>
        private string LOG4OM_SQLite_UpdateStatusByID = "UPDATE Log SET qsoconfirmations =";

        private string LOG4OM_SQLite_UpdateEmailByID = "UPDATE Log SET email =";

        private string LOG4OM_SQLite_UpdateNameByID = "UPDATE Log SET name =";

        /// <summary>
        /// Left open after "qsodate &gt;" with one unclosed parenthesis; callers append
        /// "DATE('&lt;start&gt;'))" built from FromDateDefault to finish the condition.
        /// </summary>
        private string LOG4OM_SQLite_WhereNAFEmail = "where((email = 'No Address Found') and qsodate >";

        /// <summary>
        /// Same open-ended shape as the placeholder filter, for empty or NULL addresses newer than
        /// the start date.
        /// </summary>
        private string LOG4OM_SQLite_WhereEmptyEmail = "where ((email is NULL OR email='') and qsodate >";

        /// <summary>
        /// Complete count query except for its date: json_each turns each array entry into a row,
        /// so the count is of QSL entries whose state is "No" or "Requested" on contacts with a
        /// usable address after the start date.
        /// </summary>
        private string LOG4OM_SQLite_SQL_WhereNew = "SELECT count(*) from log, json_each(log.qsoconfirmations, '$') where(json_extract(value,'$.CT')='QSL' and (json_extract(value,'$.S')='No' or json_extract(value,'$.S')='Requested') and email is not NULL and email<>'' and email <>'No Address Found' and qsodate > ";

        /// <summary>
        /// Row version of the count query: returns the Log columns plus the entry's type and state,
        /// aliased QSLTYPE and QSLSTATE, which SQLite allows the WHERE clause to use.
        /// </summary>
        private string LOG4OM_SQLite_SQL_WhereNewData = "SELECT qsoid,callsign,band,email,freq,freqrx,mode,ownercallsign,operator,qsoconfirmations, rstrcvd,rstsent,stationcallsign,qsodate,propmode,bandrx,satname, json_extract(value, '$.CT') as QSLTYPE, json_extract(value,'$.S') as QSLSTATE from log, json_each(log.qsoconfirmations,'$') where (QSLTYPE= 'QSL' and (QSLSTATE='No' OR QSLSTATE='Requested') and email is not NULL and email <>'' and email <>'No Address Found' and qsodate > ";

        /// <summary>
        /// Missing-name filter for "LOG4OM", limited by the same appended start date.
        /// </summary>
        private string LOG4OM_SQLite_SQL_WhereNoName = "WHERE ((name ='' OR name IS NULL) and qsodate >";

        /// <summary>
        /// Row selector on qsoid, followed by a bound parameter.
        /// </summary>
        private string LOG4OM_SQLite_PrimaryKey = "WHERE qsoid =";

        private string LOG4OM_SQLite_Top = "LIMIT ";

        /// <summary>
        /// Start date text in "yyyy-MM-dd" form, recomputed from FromDateDefault with the "en"
        /// culture by each LOG4OM branch just before use; it holds the value from the most recent
        /// call.
        /// </summary>
        private string SQLStartDateStr = "";
        #endregion Non-Instanced Variables

        #region Instanced Variables

        /// <summary>
        /// Built once in the constructor in the format of the selected backend; it stays empty when
        /// LoggingSystem matches none of the known cases.
        /// </summary>
        private readonly string _connString = "";

        private QslCreator.Common.QslLogging qsllog;
        #endregion Instanced Variables

        #endregion Private Members

        #region Constructors
        /// <summary>
        /// 
        /// init object creates singleton object
        /// 
        /// </summary>
        public LogDatabase()
        {
            qsllog = new Common.QslLogging();
            // get config and necesaray system setup
            _config = ConfigFunctions.GetConfig(true);
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }
            _qrzAccess = new QrzSession(_config.QRZ_LOOKUP_ID, _config.QRZ_LOOKUP_PW);

            // Upper-casing makes the match case-insensitive, e.g. "n1mm" selects the "N1MM" case.
            // The same switch appears in every public method, so supporting another system needs a
            // case in each of them.
            switch (_config.LoggingSystem.ToUpper())
            {
                case "HRD":
                    if (_config.UseAccessDB)
                    {
                        // OLE DB connection through the ACE provider to the Access file named in
                        // the configuration.
                        _connString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" +
                            _config.AccessDBPath;
                        if (_config.DebugMode)
                        {
                            log.Info("Using AccessDb");
                        }
                    }
                    else
                    {
                        // MySQL-style key=value connection string assembled from the configured
                        // server address, user, password, database and port.
                        _connString = "SERVER=" +
                            _config.MariaDatabaseIPAddress +
                            ";UID=" +
                            _config.MariaDatabaseUser +
                            ";PASSWORD=" +
                            _config.MariaDatabasePassword +
                            ";DATABASE=" +
                            _config.MariaDatabaseName +
                            ";PORT=" +
                            _config.MariaDatabasePort;
                        if (_config.DebugMode)
                        {
                            
                            log.Info("Using MariaDB");
                        }
                    }
                    break;
                case "N1MM":
                    // SQLite connection string pointing at the "N1MM" database file.
                    _connString = "Data Source=" + _config.SQLiteDBPath + ";Version=3;New=False;Compress=True;";
                    if (_config.DebugMode)
                    {

                        log.Info("Using N1MM");
                    }
                    break;
                case "LOG4OM":
                    // Same SQLite format, pointing at the separately configured "LOG4OM" database
                    // file.
                    _connString = "Data Source=" + _config.LOG4OM_SQLiteDBPath + ";Version=3;New=False;Compress=True;";
                    if (_config.DebugMode)
                    {

                        log.Info("Using LOG4OM SQLLITE");
                    }
                    break;
                default:
                    // Unknown systems get an empty string; every later switch also falls to a
                    // default that does nothing, so counts stay 0 and no data is processed.
                    _connString = "";
                    break;
            }
        }

        /// <summary>
        /// /// Provide Singleton access to the instance
        /// </summary>
        public static LogDatabase Instance
        {
            get
            {
                // The lock covers both the null check and the assignment, so two threads cannot
                // each build an instance.
                lock (_Padlock)
                {
                    // Creates the instance on first access and returns the same object afterwards.
                    return _instance ?? (_instance = new LogDatabase());
                }
            }
        }

        /// <summary>
        /// Test access to MARIA server
        /// </summary>
        public bool TestMariaDBServerAccess()
        {
            bool rc = true;

            try
            {
                // Success means only that Open did not throw; the connection is disposed at once.
                // It uses the connection string built for the configured system.
                using (_mysql_connection = new MySqlConnection(_connString))
                {
                    _mysql_connection.Open();
                }

                rc = true;

                _mysql_connection.Close();
            }
            catch (MySqlException e)
            {
                // Any failure, MySQL-specific or not, is logged and reported as false instead of
                // being thrown.
                rc = false;
                log.Error("MySqlException in TestMariaDBServerAccess");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }
            catch (Exception ex)
            {
                rc = false;
                log.Error("General Exception in TestMariaDBServerAccess");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }

            return rc;
        }

        /// <summary>
        /// Test access to SQLite database
        /// </summary>
        public bool TestSqliteAccess(string systemtype)
        {
            bool rc = true;

            try
            {
                // Opens and immediately disposes a connection to the configured SQLite file; the
                // systemtype argument does not influence the test.
                using (_sqlite_connection = new SQLiteConnection(_connString))
                {
                    _sqlite_connection.Open();
                }

                rc = true;
            }
            catch (Exception ex)
            {
                // Any exception while opening gives false; the details are only logged.
                rc = false;
                log.Error("Exception in Test Sqlite Access");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }

            return rc;
        }
        #endregion Constructors

        #region Singleton methods

        /// <summary>
        /// Runs a scalar count query against the LOG4OM file and keeps the first column of the last
        /// row read. It returns 0 when there are no rows or on any exception, which also sends
        /// "Cannot connect to DB." to listeners.
        /// </summary>
        private int GetCountRecordsForQuery_LOG4OM_SQLiteRows(string query)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
                // The full query text is logged in debug mode, which helps when checking the
                // appended start date.
                log.Info("Executing Query : " + query);
            }

            var rc = 0;

            try
            {
                using (_sqlite_connection = new SQLiteConnection(_connString))
                {
                    _sqlite_connection.Open();
                    using var command = new SQLiteCommand(query, _sqlite_connection);
                    using var reader = command.ExecuteReader();
                    if ((reader != null) && (reader.HasRows))
                    {
                        while (reader.Read())
                        {
                            rc = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SendUpdate("Cannot connect to DB.");
                log.Error("Exception in GetCountRecordsForQuery_SQLiteRows");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }

            return rc;
        }


        /// <summary>
        /// Get the count for number of records that match query
        /// </summary>
        /// <returns>int</returns>
        private int GetCountRecordsForQuery_SQLiteRows(string query)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            // need to get N1MM qso data , check table and sync the events the user is looking for
            SyncN1MMLogEntries();

            try
            {
                using (_sqlite_connection = new SQLiteConnection(_connString))
                {
                    _sqlite_connection.Open();
                    using var command = new SQLiteCommand(query, _sqlite_connection);
                    using var reader = command.ExecuteReader();
                    if ((reader != null) && (reader.HasRows))
                    {
                        while (reader.Read())
                        {
                            rc = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // On failure the count stays 0, so callers cannot tell "no rows" from "database
                // unreachable" except through the event message.
                SendUpdate("Cannot connect to DB.");
                log.Error("Exception in GetCountRecordsForQuery_SQLiteRows");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }

            return rc;
        }

        /// <summary>
        /// Update the QSL status of the passed QSO ID
        /// </summary>
        /// <returns>int</returns>
        private int UpdateQslStatusById_LOG4OM_SQLiteDB(ToProcessListItem key, string status)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            DateTime dat = DateTime.UtcNow;
            // Midnight of the current UTC date with literal "T", zero time and "Z", formatted with
            // the "en" culture so the digits and separators do not follow the machine culture.
            string dts = dat.ToString("yyyy-MM-ddT00:00:00Z", CultureInfo.GetCultureInfo("en"));

            // Array position of the contact's QSL entry, e.g. "1" when it is the second element;
            // it is empty if no QSL entry exists or the lookup failed.
            string index = RetrieveIndexForQSLData(key.ID);
            string updateQuery = "";

            // Only "Yes" and "Invalid" produce a query; for any other status the query stays
            // empty, no JSON comes back and nothing is written.
            if (status.Equals("Yes"))
            {
                updateQuery = "SELECT json_set(log.qsoconfirmations, @pathS,'Yes',@pathSV,"
                            + "'Electronic',@pathSD,@sd) as JSONDATA"
                            + " from log WHERE qsoid=@id ";
            }
            if (status.Equals("Invalid"))
            {
                updateQuery = "SELECT json_set(log.qsoconfirmations, @pathS,'Invalid',@pathSV,"
                            + "'Electronic',@pathSD,@sd) as JSONDATA"
                            + " from log WHERE qsoid=@id ";
            }

            // Paths into the QSL entry: with index "1" they become "$[1].S", "$[1].SV" and
            // "$[1].SD", so the entry gets the new state, "Electronic" as its SV value and today's
            // date as SD.
            var queryParameters = new Dictionary<string, object>
            {
                { "@pathS", "$[" + index + "].S" },
                { "@pathSV", "$[" + index + "].SV" },
                { "@pathSD", "$[" + index + "].SD" },
                { "@sd", dts },
                { "@id", key.ID }
            };

            // Read errors are caught inside the helper and give an empty string; an exception from
            // the UPDATE below is not caught here and reaches the caller.
            string updateJSON = RetrieveUpdatedJSON_LOG4OM_SQLiteDB(updateQuery, queryParameters);
            // now update the record with the new json data
            using (_sqlite_connection = new SQLiteConnection(_connString))
            {
                // The write is skipped when no JSON came back, so a failed read never blanks the
                // column.
                if (!String.IsNullOrEmpty(updateJSON))
                {
                    _sqlite_connection.Open();
                    // Writes the whole JSON array back onto the row with the same qsoid.
                    using var cmd = new SQLiteCommand(LOG4OM_SQLite_UpdateStatusByID + "@json " + LOG4OM_SQLite_PrimaryKey + "@id ", _sqlite_connection);
                    cmd.Parameters.AddWithValue("@json", updateJSON);
                    cmd.Parameters.AddWithValue("@id", key.ID);
                    rc = cmd.ExecuteNonQuery();
                }
            }
            return rc;
        }

        /// <summary>
        /// json_each exposes each array element's position as "key". The query keeps the key of
        /// every element whose CT is "QSL", and the loop returns the last one read, or "" when none
        /// matches or an error occurs.
        /// </summary>
        private string RetrieveIndexForQSLData(string qsoID)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rStr = "SELECT key from log,json_each(log.qsoconfirmations, '$') WHERE json_extract(value,'$.CT')='QSL' and qsoid = @id";
            string rc = "";

            try
            {
                using (_sqlite_connection = new SQLiteConnection(_connString))
                {
                    _sqlite_connection.Open();
                    using var cmd = new SQLiteCommand(rStr, _sqlite_connection);
                    cmd.Parameters.AddWithValue("@id", qsoID);
                    using var reader = cmd.ExecuteReader();
                    if ((reader != null) && (reader.HasRows))
                    {
                        while (reader.Read())
                        {
                            rc = GetSQLiteString(reader, "key");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are reported as a lost connection and give an empty index to the caller.
                SendUpdate("Cannot connect to DB.");
                log.Error("Exception in RetrieveUpdatedJSON_LOG4OM_SQLiteDB");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }

            return rc;
        }

        /// <summary>
        /// Retrieve the updated QSL confirmation data for the query
        /// </summary>
        /// <returns>string</returns>
        private string RetrieveUpdatedJSON_LOG4OM_SQLiteDB(string query)
        {
            return RetrieveUpdatedJSON_LOG4OM_SQLiteDB(query, new Dictionary<string, object>());
        }

        /// <summary>
        /// Retrieve the updated QSL confirmation data for the query with its parameter values
        /// </summary>
        /// <returns>string</returns>
        private string RetrieveUpdatedJSON_LOG4OM_SQLiteDB(string query, Dictionary<string, object> parameters)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = "";

            try
            {
                using (_sqlite_connection = new SQLiteConnection(_connString))
                {
                    _sqlite_connection.Open();
                    using var cmd = new SQLiteCommand(query, _sqlite_connection);
                    foreach (var parameter in parameters)
                    {
                        cmd.Parameters.AddWithValue(parameter.Key, parameter.Value);
                    }
                    using var reader = cmd.ExecuteReader();
                    if ((reader != null) && (reader.HasRows))
                    {
                        while (reader.Read())
                        {
                            rc = GetSQLiteString(reader, "JSONDATA");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SendUpdate("Cannot connect to DB.");
                log.Error("Exception in RetrieveUpdatedJSON_LOG4OM_SQLiteDB");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }

            return rc;
        }

        /// <summary>
        /// Update the email address of the passed QSO ID
        /// </summary>
        /// <returns>int</returns>
        private int UpdateEmailAddressById_LOG4OM_SQLiteDB(ToProcessListItem data)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            using (_sqlite_connection = new SQLiteConnection(_connString))
            {
                _sqlite_connection.Open();
                using var cmd = new SQLiteCommand(LOG4OM_SQLite_UpdateEmailByID + "@email " + LOG4OM_SQLite_PrimaryKey + "@id ", _sqlite_connection);
                cmd.Parameters.AddWithValue("@email", data.REF);
                cmd.Parameters.AddWithValue("@id", data.ID);
                rc = cmd.ExecuteNonQuery();
            }

            return rc;
        }

        /// <summary>
        /// Update the name of the passed QSO ID
        /// </summary>
        /// <returns>int</returns>
        private int UpdateFullnameById_LOG4OM_SQLiteDB(ToProcessListItem data)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            using (_sqlite_connection = new SQLiteConnection(_connString))
            {
                _sqlite_connection.Open();
                using var cmd = new SQLiteCommand(LOG4OM_SQLite_UpdateNameByID + "@name " + LOG4OM_SQLite_PrimaryKey + "@id", _sqlite_connection);
                cmd.Parameters.AddWithValue("@name", data.REF);
                cmd.Parameters.AddWithValue("@id", data.ID);
                rc = cmd.ExecuteNonQuery();
            }

            return rc;
        }

        /// <summary>
        /// Get Email Address for requested QSO ID
        /// </summary>
        private void RetrieveEmailAddressFromQrz_LOG4OM_SQLiteDB(string query)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            List<ToProcessListItem> newdata = new List<ToProcessListItem>();

            try
            {
                using (_sqlite_connection = new SQLiteConnection(_connString))
                {
                    _sqlite_connection.Open();
                    using var command = new SQLiteCommand(query, _sqlite_connection);
                    using var reader = command.ExecuteReader();
                    if ((reader != null) && (reader.HasRows))
                    {
                        // The QRZ login happens once per call and only when the query returned
                        // rows, so an empty selection makes no network request.
                        SendUpdate("Access QRZ");
                        _qrzAccess.Login();

                        // Read the data
                        while (reader.Read())
                        {
                            // read call and where it was and then update that record
                            string QSOID = GetSQLiteString(reader, "qsoid");
                            string callsign = GetSQLiteString(reader, "callsign");

                            // One QRZ lookup per selected row; the LIMIT in the query bounds how
                            // many lookups one run makes.
                            string email = _qrzAccess.GetQrzEmail(callsign);

                            SendUpdate("Found " + email);

                            // ID holds the qsoid and REF the found address, which is the shape
                            // UpdateEmailAddressById_LOG4OM_SQLiteDB expects.
                            ToProcessListItem r = new ToProcessListItem
                            {
                                ID = QSOID,
                                REF = email
                            };

                            newdata.Add(r);
                        }
                    }
                    reader.Close();
                }

                // Because the writes come after the whole read, an exception during reading or a
                // QRZ lookup ends the method before any address is stored.
                foreach (ToProcessListItem row in newdata)
                {
                    UpdateEmailAddressById_LOG4OM_SQLiteDB(row);
                }
            }
            catch (Exception e)
            {
                SendUpdate("Cannot connect to DB.");
                log.Error("Exception in RetrieveEmailAddressFromQrz_LOG4OM_SQLiteDB");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// Get Fullname for requested QSO ID
        /// </summary>
        private void RetrieveFullnameFromQrz_LOG4OM_SQLiteDB(string query)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            List<ToProcessListItem> newdata = new List<ToProcessListItem>();

            try
            {
                using (_sqlite_connection = new SQLiteConnection(_connString))
                {
                    _sqlite_connection.Open();
                    using var command = new SQLiteCommand(query, _sqlite_connection);
                    using var reader = command.ExecuteReader();
                    if ((reader != null) && (reader.HasRows))
                    {
                        SendUpdate("Access QRZ");
                        _qrzAccess.Login();

                        // Read the data and store them in the lists
                        while (reader.Read())
                        {
                            // read call and where it was and then update that record
                            string QSOID = GetSQLiteString(reader, "qsoid");
                            string callsign = GetSQLiteString(reader, "callsign");

                            string fullname = _qrzAccess.GetQrzFullname(callsign);
                            SendUpdate("Found " + fullname);

                            ToProcessListItem r = new ToProcessListItem
                            {
                                ID = QSOID,
                                REF = fullname
                            };

                            newdata.Add(r);
                        }
                    }
                    reader.Close();
                }

                foreach (ToProcessListItem row in newdata)
                {
                    // This calls the LOG4OM name update directly, so it skips the apostrophe
                    // removal done in UpdateFullNameById.
                    UpdateFullnameById_LOG4OM_SQLiteDB(row);
                }
            }
            catch (Exception e)
            {
                SendUpdate("Cannot connect to DB.");
                log.Error("Exception in RetrieveFullnameFromQrz_LOG4OM_SQLiteDB");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// Update the QSL status of the passed QSO ID
        /// </summary>
        /// <returns>int</returns>
        private int UpdateQslStatusById_SQLiteDB(ToProcessListItem key, string status)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            using (_sqlite_connection = new SQLiteConnection(_connString))
            {
                _sqlite_connection.Open();
                using var cmd = new SQLiteCommand(SQL_SQLite_UpdateStatusByID + "@status, COL_QSL_SENT_VIA ='E' " + SQL_SQLite_PrimaryKey1 + "@ts " + SQL_SQLite_PrimaryKey2 + "@call", _sqlite_connection);
                cmd.Parameters.AddWithValue("@status", status);
                cmd.Parameters.AddWithValue("@ts", key.ID);
                cmd.Parameters.AddWithValue("@call", key.REF);
                rc = cmd.ExecuteNonQuery();
            }

            return rc;
        }

        /// <summary>
        /// Update the email address of the passed QSO ID
        /// </summary>
        /// <returns>int</returns>
        private int UpdateEmailAddressById_SQLiteDB(ToProcessListItem key, string email)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            using (_sqlite_connection = new SQLiteConnection(_connString))
            {
                _sqlite_connection.Open();
                using var cmd = new SQLiteCommand(SQL_SQLite_UpdateStatusByEmail + "@email " + SQL_SQLite_PrimaryKey1 + "@ts " + SQL_SQLite_PrimaryKey2 + "@call", _sqlite_connection);
                cmd.Parameters.AddWithValue("@email", email);
                cmd.Parameters.AddWithValue("@ts", key.ID);
                cmd.Parameters.AddWithValue("@call", key.REF);
                rc = cmd.ExecuteNonQuery();
            }

            return rc;
        }

        /// <summary>
        /// Update the name of the passed QSO ID
        /// </summary>
        /// <returns>int</returns>
        private int UpdateFullnameById_SQLiteDB(ToProcessListItem key, string fullname)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            using (_sqlite_connection = new SQLiteConnection(_connString))
            {
                _sqlite_connection.Open();
                using var cmd = new SQLiteCommand("UPDATE DXLOG SET Name =@name WHERE DXLOG.TS =@ts AND DXLOG.CALL =@call", _sqlite_connection);
                cmd.Parameters.AddWithValue("@name", fullname);
                cmd.Parameters.AddWithValue("@ts", key.ID);
                cmd.Parameters.AddWithValue("@call", key.REF);
                rc = cmd.ExecuteNonQuery();
            }

            return rc;
        }

        /// <summary>
        /// Get Email Address for requested QSO ID
        /// </summary>
        private void RetrieveEmailAddressFromQrz_SQLiteDB(string query)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            // need to get N1MM qso data , check table and sync the events the user is looking for
            SyncN1MMLogEntries();

            // As in the LOG4OM versions, the lookups are collected first and written only after
            // the reader has released the file.
            List<ToProcessListItem> newdata = new List<ToProcessListItem>();

            try
            {
                using (_sqlite_connection = new SQLiteConnection(_connString))
                {
                    _sqlite_connection.Open();
                    using var command = new SQLiteCommand(query, _sqlite_connection);
                    using var reader = command.ExecuteReader();
                    if ((reader != null) && (reader.HasRows))
                    {
                        SendUpdate("Access QRZ");
                        _qrzAccess.Login();

                        // Read the data
                        while (reader.Read())
                        {
                            // read call and where it was and then update that record
                            var dt = GetSQLiteDateTime(reader, "TS");
                            string callsign = GetSQLiteString(reader, "CALL");

                            string email = _qrzAccess.GetQrzEmail(callsign);
                            SendUpdate("Found " + email);

                            // The timestamp is turned into the same text form that
                            // InsertNewRecordQSTable stores, so the later update can find the
                            // DXQSL row by TS and Call.
                            ToProcessListItem r = new ToProcessListItem
                            {
                                ID = dt.ToString("yyyy-MM-dd HH:mm:ss"),
                                REF = callsign,
                                INFO = email
                            };

                            newdata.Add(r);
                        }
                    }
                }
                foreach (ToProcessListItem row in newdata)
                {
                    // Goes through UpdateEmailAddressById, which dispatches on LoggingSystem again
                    // and reaches the "N1MM" branch with INFO as the address.
                    UpdateEmailAddressById(row, row.INFO);
                }
            }
            catch (Exception e)
            {
                SendUpdate("Cannot connect to DB.");
                log.Error("Exception in GetCountEmailAddressSQLiteRows");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// Get Fullname for requested QSO ID
        /// </summary>
        private void RetrieveFullnameFromQrz_SQLiteDB(string query)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            // need to get N1MM qso data , check table and sync the events the user is looking for
            SyncN1MMLogEntries();

            // As in the LOG4OM versions, the lookups are collected first and written only after
            // the reader has released the file.
            List<ToProcessListItem> newdata = new List<ToProcessListItem>();

            try
            {
                using (_sqlite_connection = new SQLiteConnection(_connString))
                {
                    _sqlite_connection.Open();
                    using var command = new SQLiteCommand(query, _sqlite_connection);
                    using var reader = command.ExecuteReader();
                    if ((reader != null) && (reader.HasRows))
                    {
                        SendUpdate("Access QRZ");
                        _qrzAccess.Login();

                        // Read the data
                        while (reader.Read())
                        {
                            // read call and where it was and then update that record
                            var dt = GetSQLiteDateTime(reader, "TS");
                            string callsign = GetSQLiteString(reader, "CALL");

                            string fullname = _qrzAccess.GetQrzFullname(callsign);
                            SendUpdate("Found " + fullname);

                            ToProcessListItem r = new ToProcessListItem
                            {
                                ID = dt.ToString("yyyy-MM-dd HH:mm:ss"),
                                REF = callsign,
                                INFO = fullname
                            };

                            newdata.Add(r);
                        }
                    }
                }
                foreach (ToProcessListItem row in newdata)
                {
                    // Routed through UpdateFullNameById, so apostrophes are removed before the
                    // name reaches DXLOG.
                    UpdateFullNameById(row, row.INFO);
                }
            }
            catch (Exception e)
            {
                SendUpdate("Cannot connect to DB.");
                log.Error("Exception in RetrieveFullnameFromQrz_SQLiteDB");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// Get String from SQLiteDataReader
        /// </summary>
        public string GetSQLiteString(SQLiteDataReader reader, string fieldName)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var idx = reader.GetOrdinal(fieldName);
            var val = reader.GetValue(idx);

            if ((val == DBNull.Value) || (val == null))
            {
                return "";
            }

            return val.ToString();
        }

        /// <summary>
        /// Get int from SQLiteDataReader
        /// </summary>
        public int GetSQLiteInt(SQLiteDataReader reader, string fieldName)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var idx = reader.GetOrdinal(fieldName);

            return (int)reader.GetValue(idx);
        }

        /// <summary>
        /// Get double from SQLiteDataReader
        /// </summary>
        public double GetSQLiteDouble(SQLiteDataReader reader, string fieldName)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var idx = reader.GetOrdinal(fieldName);

            return (double)reader.GetValue(idx);
        }

        /// <summary>
        /// Get decimal as double from SQLiteDataReader
        /// </summary>
        public double GetSQLiteDecimal(SQLiteDataReader reader, string fieldName)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var idx = reader.GetOrdinal(fieldName);

            return (double)(Decimal)reader.GetDecimal(idx);
        }

        /// <summary>
        /// Get datetime from SQLiteDataReader
        /// </summary>
        public DateTime GetSQLiteDateTime(SQLiteDataReader reader, string fieldName)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var idx = reader.GetOrdinal(fieldName);
            return (DateTime)reader.GetValue(idx);
        }

        /// <summary>
        /// Check that the N1MM table exits and if not return false
        /// </summary>
        public bool CheckN1MMTable()
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            bool rc = false;

            try
            {
                using (_sqlite_connection = new SQLiteConnection(_connString))
                {
                    _sqlite_connection.Open();
                    using var command = new SQLiteCommand(SQLite_CheckTable, _sqlite_connection);
                    using var reader = command.ExecuteReader();
                    if ((reader != null) && (reader.HasRows))
                    {
                        rc = true;
                    }
                    // An open reader would keep the file locked against the writes that follow.
                    reader.Close();
                }
            }
            catch (Exception)
            {
                rc = false;
            }

            return rc;
        }

        /// <summary>
        /// Check that the N1MM view exits and if not return false
        /// </summary>
        public bool CheckN1MMView1()
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }


            bool rc = false;

            try
            {
                using (_sqlite_connection = new SQLiteConnection(_connString))
                {
                    _sqlite_connection.Open();
                    using var command = new SQLiteCommand(SQLite_CheckView, _sqlite_connection);
                    using var reader = command.ExecuteReader();
                    if ((reader != null) && (reader.HasRows))
                    {
                        rc = true;
                    }
                    // An open reader would keep the file locked against the writes that follow.
                    reader.Close();
                }
            }
            catch (Exception)
            {
                rc = false;
            }

            return rc;
        }

        /// <summary>
        /// Create need dbstructures to handle processing of qsl data
        /// </summary>
        public bool PrepareN1MMDatabaseStructure()
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            bool rc = false;

            try
            {
                // Table and indexes are created together only when the table is missing, so a run
                // that finds the table never re-issues CREATE INDEX.
                if (!CheckN1MMTable())
                {
                    _sqlite_connection = new SQLiteConnection(_connString);
                    _sqlite_connection.Open();
                    using (var command = new SQLiteCommand(SQLite_Create_DXQSL_Table, _sqlite_connection)) command.ExecuteNonQuery();
                    using (var command = new SQLiteCommand(SQLite_Create_Index1, _sqlite_connection)) command.ExecuteNonQuery();
                    using (var command = new SQLiteCommand(SQLite_Create_Index2, _sqlite_connection)) command.ExecuteNonQuery();
                    _sqlite_connection.Close();
                }

                // The view is checked separately, so a file that has the table but lost the view
                // gets only the view recreated.
                if (!CheckN1MMView1())
                {
                    _sqlite_connection = new SQLiteConnection(_connString);
                    _sqlite_connection.Open();
                    using (var command = new SQLiteCommand(SQLite_Create_View1, _sqlite_connection)) command.ExecuteNonQuery();
                    _sqlite_connection.Close();
                }

                rc = true;
            }
            catch (Exception ex)
            {
                rc = false;
                log.Error("Exception in PrepareN1MMDatabaseStructure");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }

            return rc;
        }

        /// <summary>
        /// Synchronise the N1MM Records with respect to the QSLCreator records
        /// </summary>
        public void SyncN1MMLogEntries()
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            try
            {
                using (_sqlite_connection = new SQLiteConnection(_connString))
                {
                    _sqlite_connection.Open();
                    using var command = new SQLiteCommand(SQLite_NonSyncQSO, _sqlite_connection);
                    using var reader = command.ExecuteReader();
                    if ((reader != null) && (reader.HasRows))
                    {
                        while (reader.Read())
                        {
                            var call = GetSQLiteString(reader, "CALL");
                            var ts = GetSQLiteDateTime(reader, "TS");

                            // Insert errors are caught per row inside InsertNewRecordQSTable, so
                            // one bad contact does not stop the rest of the sync.
                            this.InsertNewRecordQSTable(ts, call, _sqlite_connection);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("Exception in SyncN1MMLogEntries");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// The parameter deliberately shadows the field, so the insert runs on the caller's open
        /// connection rather than opening another one.
        /// </summary>
        private void InsertNewRecordQSTable(DateTime dt, string call, SQLiteConnection _sqlite_connection)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }


            string insertString = "INSERT INTO [DXQSL] (\"TS\", \"Call\",\"COL_QSL_SENT\") " +
                "VALUES (@ts, @call, 'N')";

            try
            {
                using var cmd = new SQLiteCommand(insertString, _sqlite_connection);
                // TS is stored as "yyyy-MM-dd HH:mm:ss" text; the view and the updates match on TS
                // equality, so the stored text has to compare equal to DXLOG's TS value.
                cmd.Parameters.AddWithValue("@ts", dt.ToString("yyyy-MM-dd HH:mm:ss"));
                cmd.Parameters.AddWithValue("@call", call);
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                // A duplicate (TS, Call) pair violates the primary key and is only logged.
                log.Error("Exception in InsertNewRecordQSTable");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// Process data for requested number of rows
        /// </summary>
        private List<ToProcessListItem> ProcessNewData_LOG4OM_SQLiteDB(string top)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            QslCardObject _properties = new QslCardObject();
            Email _eMailSender = new Email();
            // get list of key values so they can be updated later
            List<ToProcessListItem> keys = new List<ToProcessListItem>();

            int cnt = 0;

            string SQLSTR = "";

            string startDateStr = _config.FromDateDefault.ToString("yyyy-MM-dd", CultureInfo.GetCultureInfo("en"));
            // Closes the open condition with the start date and appends the limit, e.g. "... and
            // qsodate > DATE('<start>')) LIMIT 25".
            SQLSTR = LOG4OM_SQLite_SQL_WhereNewData + "DATE('" + startDateStr + "')) " + LOG4OM_SQLite_Top + top;

            try
            {
                if (_config.DebugMode)
                {
                    log.Info("Reading DB");
                }

                using (_sqlite_connection = new SQLiteConnection(_connString))
                {
                    _sqlite_connection.Open();

                    using var command = new SQLiteCommand(SQLSTR, _sqlite_connection);
                    using var reader = command.ExecuteReader();

                    if ((reader != null) && (reader.HasRows))
                    {
                        while (reader.Read())
                        {
                            string email = GetSQLiteString(reader, "email");
                            _properties.CallSignFrom = GetSQLiteString(reader, "operator");
                            _properties.CallSignTo = GetSQLiteString(reader, "callsign");
                            // ToUniversalTime treats an Unspecified or Local value as local time
                            // and shifts it by the machine's offset; a UTC value is unchanged.
                            _properties.DateQso = GetSQLiteDateTime(reader, "qsodate").ToUniversalTime();
                            _properties.ReceiveReport = GetSQLiteString(reader, "rstrcvd");
                            _properties.SendReport = GetSQLiteString(reader, "rstsent");
                            _properties.Band = GetSQLiteString(reader, "band");
                            _properties.Band_rx = GetSQLiteString(reader, "bandrx");
                            var dblfreq = GetSQLiteDecimal(reader, "freq");
                            // Zero stays 0; any other stored value is divided by 1000, e.g. 14074
                            // becomes 14.074.
                            _properties.Freq = (dblfreq != 0) ? (float)dblfreq / 1000 : 0;
                            var dblfreqrx = GetSQLiteDecimal(reader, "freqrx");
                            _properties.Freq_rx = (dblfreqrx != 0) ? (float)dblfreqrx / 1000 : 0;
                            _properties.Prop_mode = GetSQLiteString(reader, "propmode");
                            _properties.Sat_Name = GetSQLiteString(reader, "satname");
                            _properties.Mode = GetSQLiteString(reader, "mode");
                            _properties.SubMode = "";
                            _properties.EmailAddressTo = email;

                            string mycall = _properties.CallSignTo;

                            // Opted-out calls are not mailed but still get an item with INFO
                            // "SKIPPED", which ProcessIDs turns into status "Invalid" so they are
                            // not picked up again.
                            if (OptOut.MustSkip(mycall, _config))
                            {
                                SendUpdate("Skipped (OPTOUT) " + mycall);
                                UpdateSentLog(mycall, _properties.Mode, _properties.Band, _properties.DateQso.ToShortDateString(), _properties.EmailAddressTo, "WAS SKIPPED DUE TO OPTOUT");

                                ToProcessListItem itemP = new ToProcessListItem
                                {
                                    ID = GetSQLiteString(reader, "qsoid"),
                                    REF = "",
                                    INFO = "SKIPPED",
                                    WasSent = false
                                };

                                keys.Add(itemP);

                            }
                            else
                            {
                                // DelayIfNeeded receives the count of mails sent so far and
                                // returns the value to continue with; skipped rows do not increase
                                // the count.
                                cnt = _eMailSender.DelayIfNeeded(cnt);

                                bool rc = _eMailSender.SendEmail(_properties);
                                string status = "";
                                cnt++;

                                if (rc)
                                {
                                    SendUpdate("Qsl's sent to : " + _properties.CallSignTo);
                                    UpdateSentLog(mycall, _properties.Mode, _properties.Band, _properties.DateQso.ToShortDateString(), _properties.EmailAddressTo, "WAS SENT");
                                    status = "SUCCESS";
                                }
                                else
                                {
                                    SendUpdate("Qsl's sent to : " + _properties.CallSignTo + " Failed");
                                    UpdateSentLog(mycall, _properties.Mode, _properties.Band, _properties.DateQso.ToShortDateString(), _properties.EmailAddressTo, "SENT FAILED");
                                    status = "FAILED";
                                }

                                // ID carries the qsoid used later to locate the JSON entry; INFO
                                // is "SUCCESS" or "FAILED" and WasSent mirrors the mail result.
                                ToProcessListItem item = new ToProcessListItem
                                {
                                    ID = GetSQLiteString(reader, "qsoid"),
                                    REF = _properties.CallSignTo,
                                    INFO = status,
                                    WasSent = rc
                                };

                                keys.Add(item);
                            }
                        }
                        reader.Close();
                    }
                    _sqlite_connection.Close();
                    if (_config.DebugMode)
                    {
                        log.Info("DB Closed");
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("Exception in ProcessNewData_SQLiteDB");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }

            return keys;
        }

        /// <summary>
        /// Process data for requested number of rows
        /// </summary>
        private List<ToProcessListItem> ProcessNewData_SQLiteDB(string top)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            // need to get N1MM qso data , check table and sync the events the user is looking for
            SyncN1MMLogEntries();

            QslCardObject _properties = new QslCardObject();
            Email _eMailSender = new Email();
            // get list of key values so they can be updated later
            List<ToProcessListItem> keys = new List<ToProcessListItem>();

            int cnt = 0;

            string SQLSTR = "";

            // Builds "SELECT Call, TS, ... FROM QSLOverview WHERE (...) LIMIT n" from the
            // fragments.
            SQLSTR = SQL_SelectFields + SQL_SQLite_FieldsToRetrieve + SQL_SQLite_FromTable + SQL_SQLite_WhereNew + SQL_SQLite_Top + top;

            try
            {
                if (_config.DebugMode)
                {
                    log.Info("Reading DB");
                }

                using (_sqlite_connection = new SQLiteConnection(_connString))
                {
                    _sqlite_connection.Open();

                    using var command = new SQLiteCommand(SQLSTR, _sqlite_connection);
                    using var reader = command.ExecuteReader();

                    if ((reader != null) && (reader.HasRows))
                    {
                        while (reader.Read())
                        {
                            string email = GetSQLiteString(reader, "COL_EMAIL");
                            {
                                _properties.CallSignFrom = GetSQLiteString(reader, "Operator");
                                _properties.CallSignTo = GetSQLiteString(reader, "Call");
                                _properties.DateQso = GetSQLiteDateTime(reader, "TS");
                                _properties.ReceiveReport = GetSQLiteString(reader, "RCV");
                                _properties.SendReport = GetSQLiteString(reader, "SNT");
                                _properties.Band = GetSQLiteString(reader, "Band");

                                // The stored frequency is used as read, narrowed to float and not
                                // rescaled, unlike the LOG4OM and HRD readers.
                                var f = (float)GetSQLiteDouble(reader, "Freq");

                                _properties.Freq = (float)f;
                                _properties.Mode = GetSQLiteString(reader, "Mode");
                                _properties.SubMode = "";
                                _properties.EmailAddressTo = email;
                            }

                            string mycall = _properties.CallSignTo;

                            if (OptOut.MustSkip(mycall, _config))
                            {
                                SendUpdate("Qsl's process skipped for " + mycall);
                                UpdateSentLog(mycall, _properties.Mode, _properties.Band, _properties.DateQso.ToShortDateString(), _properties.EmailAddressTo, "WAS SKIPPED DUE TO OPTOUT");

                                // ID and REF use the same timestamp text and call sign form that
                                // UpdateQslStatusById_SQLiteDB matches on.
                                ToProcessListItem itemP = new ToProcessListItem
                                {
                                    ID = _properties.DateQso.ToString("yyyy-MM-dd HH:mm:ss"),
                                    REF = mycall,
                                    INFO = "SKIPPED",
                                    WasSent = false
                                };

                                keys.Add(itemP);

                            }
                            else
                            {
                                cnt = _eMailSender.DelayIfNeeded(cnt);

                                bool rc = _eMailSender.SendEmail(_properties);
                                string status = "";
                                cnt++;

                                if (rc)
                                {
                                    SendUpdate("Qsl's sent to : " + _properties.CallSignTo);

                                    UpdateSentLog(mycall, _properties.Mode, _properties.Band, _properties.DateQso.ToShortDateString(), _properties.EmailAddressTo, "WAS SENT");
                                    status = "SUCCESS";
                                }
                                else
                                {
                                    SendUpdate("Qsl's sent to : " + _properties.CallSignTo + " Failed");

                                    UpdateSentLog(mycall, _properties.Mode, _properties.Band, _properties.DateQso.ToShortDateString(), _properties.EmailAddressTo, "SENT FAILED");
                                    status = "FAILED";
                                }

                                ToProcessListItem item = new ToProcessListItem
                                {
                                    ID = _properties.DateQso.ToString("yyyy-MM-dd HH:mm:ss"),
                                    REF = _properties.CallSignTo,
                                    INFO = status,
                                    WasSent = rc
                                };

                                keys.Add(item);
                            }
                        }
                        reader.Close();
                    }
                    _sqlite_connection.Close();
                    if (_config.DebugMode)
                    {
                        log.Info("DB Closed");
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("Exception in ProcessNewData_SQLiteDB");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }

            return keys;
        }

        #endregion Singleton methods
        #region Private window post

        /// <summary>
        /// Get count of rows for missing email data
        /// </summary>
        /// <returns>int</returns>
        public int ReadCountEmailAddressRows(bool retry)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }


            var rc = 0;

            string mystrquery = "";

            if (retry)
            {
                switch (_config.LoggingSystem.ToUpper())
                {
                    case "HRD":
                        if (_config.UseAccessDB)
                        {
                            // Access and MariaDB receive identical SQL here; the backend differs
                            // only in the executor chosen below.
                            mystrquery = SQL_SelectCount + SQL_FromTable + SQL_WhereNAFEmail;
                        }
                        else
                        {
                            mystrquery = SQL_SelectCount + SQL_FromTable + SQL_WhereNAFEmail;
                        }
                        break;
                    case "N1MM":
                        // The HRD column names in the filter work against QSLOverview because the
                        // view exposes COL_EMAIL and COL_QSL_SENT under those names.
                        mystrquery = SQL_SelectCount + SQL_SQLite_FromTable + SQL_WhereNAFEmail;
                        break;
                    case "LOG4OM":
                        SQLStartDateStr = _config.FromDateDefault.ToString("yyyy-MM-dd", CultureInfo.GetCultureInfo("en"));
                        // Produces "SELECT COUNT(*) FROM Log where((email = 'No Address Found')
                        // and qsodate >DATE('<start>'))".
                        mystrquery = SQL_SelectCount + LOG4OM_SQLite_FromTable + LOG4OM_SQLite_WhereNAFEmail + "DATE('" + SQLStartDateStr + "'))";
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (_config.LoggingSystem.ToUpper())
                {
                    case "HRD":

                        if (_config.UseAccessDB)
                        {
                            mystrquery = SQL_SelectCount + SQL_FromTable + SQL_WhereEmptyEmail;
                        }
                        else
                        {
                            mystrquery = SQL_SelectCount + SQL_FromTable + SQL_WhereEmptyEmail;
                        }
                        break;
                    case "N1MM":
                        mystrquery = SQL_SelectCount + SQL_SQLite_FromTable + SQL_WhereEmptyEmail;
                        break;
                    case "LOG4OM":
                        SQLStartDateStr = _config.FromDateDefault.ToString("yyyy-MM-dd", CultureInfo.GetCultureInfo("en"));
                        mystrquery = SQL_SelectCount + LOG4OM_SQLite_FromTable + LOG4OM_SQLite_WhereEmptyEmail + "DATE('" + SQLStartDateStr + "'))";
                        break;
                    default:
                        break;
                }
            }

            switch (_config.LoggingSystem.ToUpper())
            {
                case "HRD":
                    if (_config.UseAccessDB)
                    {
                        rc = GetCountRecordsForQuery_AccessRows(mystrquery);
                    }
                    else
                    {
                        rc = GetCountRecordsForQuery_MariaRows(mystrquery);
                    }
                    break;
                case "N1MM":
                    // This path syncs DXQSL before counting, so new "N1MM" contacts are included.
                    rc = GetCountRecordsForQuery_SQLiteRows(mystrquery);
                    break;
                case "LOG4OM":
                    rc = GetCountRecordsForQuery_LOG4OM_SQLiteRows(mystrquery);
                    break;
                default:
                    break;
            }

            return rc;
        }

        /// <summary>
        /// Get count of rows for new QSl's to process
        /// </summary>
        /// <returns>int</returns>
        public int ReadCountNewRows()
        {
            // The configuration is reloaded first, so changes to LoggingSystem or FromDateDefault
            // apply to this count without a restart.
            _config = ConfigFunctions.GetConfig(true);

            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            string mystrquery = "";

            switch (_config.LoggingSystem.ToUpper())
            {
                case "HRD":
                    if (_config.UseAccessDB)
                    {
                        mystrquery = SQL_SelectCount + SQL_FromTable + SQL_WhereNew;
                        rc = GetCountRecordsForQuery_AccessRows(mystrquery);
                    }
                    else
                    {
                        mystrquery = SQL_SelectCount + SQL_FromTable + SQL_WhereNew;
                        rc = GetCountRecordsForQuery_MariaRows(mystrquery);
                    }
                    break;
                case "N1MM":
                    mystrquery = SQL_SelectCount + SQL_SQLite_FromTable + SQL_SQLite_WhereNew;
                    rc = GetCountRecordsForQuery_SQLiteRows(mystrquery);
                    break;
                case "LOG4OM":
                    SQLStartDateStr = _config.FromDateDefault.ToString("yyyy-MM-dd", CultureInfo.GetCultureInfo("en"));
                    // The LOG4OM query already contains its SELECT COUNT(*), so only the date and
                    // closing parentheses are appended.
                    mystrquery = LOG4OM_SQLite_SQL_WhereNew + "DATE('" + SQLStartDateStr + "'))";
                    rc = GetCountRecordsForQuery_LOG4OM_SQLiteRows(mystrquery);
                    break;
                default:
                    break;
            }

            return rc;
        }

        /// <summary>
        /// Get count of rows for using configuration to determine where to look
        /// </summary>
        /// <returns>int</returns>
        public int ReadCountNoNames()
        {
            _config = ConfigFunctions.GetConfig(true);

            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            string mystrquery = "";

            switch (_config.LoggingSystem.ToUpper())
            {
                case "HRD":
                    mystrquery = SQL_SelectCount + SQL_FromTable + SQL_WhereNoName;
                    if (_config.UseAccessDB)
                    {
                        rc = GetCountRecordsForQuery_AccessRows(mystrquery);
                    }
                    else
                    {
                        rc = GetCountRecordsForQuery_MariaRows(mystrquery);
                    }
                    break;
                case "N1MM":
                    mystrquery = SQL_SelectCount + SQL_SQLite_FromTable + SQL_WhereNoName;
                    rc = GetCountRecordsForQuery_SQLiteRows(mystrquery);
                    break;
                case "LOG4OM":
                    SQLStartDateStr = _config.FromDateDefault.ToString("yyyy-MM-dd", CultureInfo.GetCultureInfo("en"));
                    mystrquery = SQL_SelectCount + LOG4OM_SQLite_FromTable + LOG4OM_SQLite_SQL_WhereNoName + "DATE('" + SQLStartDateStr + "'))";
                    rc = GetCountRecordsForQuery_LOG4OM_SQLiteRows(mystrquery);
                    break;
                default:
                    break;
            }

            return rc;
        }

        /// <summary>
        /// Get the count for number of records that match query from the Access database
        /// </summary>
        private int GetCountRecordsForQuery_AccessRows(string query)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }
            int rc = 0;

            try
            {
                using (_access_connection = new OleDbConnection(_connString))
                {
                    _access_connection.Open();
                    OleDbDataReader reader = null;
                    OleDbCommand cmd = new OleDbCommand(query, _access_connection);

                    reader = cmd.ExecuteReader();
                    if (reader != null && reader.HasRows)
                    {
                        reader.Read();
                        rc = reader.GetInt32(0);
                    }
                    reader.Close();
                }
            }
            catch (OleDbException sqlex)
            {
                // Only OLE DB errors reach the user as a message; other exceptions are logged at
                // debug level only.
                SendUpdate("Cannot connect to Access DB.");
                log.Error("Exception in GetCountRecordsForQuery_AccessRows");
                log.Debug(sqlex.Message);
                log.Debug(sqlex.StackTrace);
            }
            catch (Exception ex)
            {
                log.Debug(ex.Message);
                log.Debug(ex.StackTrace);
            }

            _access_connection.Close();

            return rc;
        }

        /// <summary>
        /// Get the count for number of records that match query
        /// </summary>
        /// <returns>int</returns>
        private int GetCountRecordsForQuery_MariaRows(string query)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            try
            {
                using (_mysql_connection = new MySqlConnection(_connString))
                {
                    _mysql_connection.Open();
                    MySqlDataReader reader = new MySqlCommand(query, _mysql_connection).ExecuteReader();

                    if ((reader != null) && (reader.HasRows))
                    {
                        while (reader.Read())
                        {
                            rc = reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (MySqlException sqlex)
            {
                log.Error("Exception in GetCountRecordsForQuery_MariaRows");
                // Error number 0 and 1045 get their own user messages; any other number is only
                // logged.
                switch (sqlex.Number)
                {
                    case 0:
                        SendUpdate("Cannot connect to server.");
                        log.Error("Cannot connect to server.");
                        break;
                    case 1045:
                        SendUpdate("Invalid username/password");
                        log.Error("Invalid username/password");
                        break;
                }
                log.Error(sqlex.Message);
                log.Error(sqlex.StackTrace);
            }
            catch (Exception ex)
            {
                log.Error("Exception in GetCountRecordsForQuery_MariaRows");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }

            _mysql_connection.Close();

            return rc;
        }

        /// <summary>
        /// Database system utilized
        /// Update the QSL status of the passed QSO ID
        /// </summary>
        /// <returns>int</returns>
        public int UpdateQslStatusById(ToProcessListItem key, string status)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            switch (_config.LoggingSystem.ToUpper())
            {
                case "HRD":
                    if (_config.UseAccessDB)
                    {
                        rc = UpdateQslStatusById_AccessDB(key.ID, status);
                    }
                    else
                    {
                        rc = UpdateQslStatusById_MariaDB(key.ID, status);
                    }
                    break;
                case "N1MM":
                    rc = UpdateQslStatusById_SQLiteDB(key, status);
                    break;
                case "LOG4OM":
                    rc = UpdateQslStatusById_LOG4OM_SQLiteDB(key, status);
                    break;
                default:
                    break;
            }

            return rc;
        }

        /// <summary>
        /// Update the database with email for the requested QSO ID
        /// </summary>
        /// <returns>int</returns>
        public int UpdateEmailAddressById(ToProcessListItem key, string email)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            switch (_config.LoggingSystem.ToUpper())
            {
                case "HRD":
                    if (_config.UseAccessDB)
                    {
                        rc = UpdateEmailAddressById_AccessDB(key.ID, email);
                    }
                    else
                    {
                        rc = UpdateEmailAddressById_MariaDB(key.ID, email);
                    }
                    break;
                case "N1MM":
                    rc = UpdateEmailAddressById_SQLiteDB(key, email);
                    break;
                case "LOG4OM":
                    rc = UpdateEmailAddressById_LOG4OM_SQLiteDB(key);
                    break;
                default:
                    break;
            }

            return rc;
        }

        /// <summary>
        /// Update the database with fullname for the requested QSO ID
        /// </summary>
        /// <returns>int</returns>
        public int UpdateFullNameById(ToProcessListItem key, string fullname)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            // possible hack caracters so remove them
            fullname = fullname.Replace("'", "");

            switch (_config.LoggingSystem.ToUpper())
            {
                case "HRD":
                    if (_config.UseAccessDB)
                    {
                        rc = UpdateFullnameId_AccessDB(key.ID, fullname);
                    }
                    else
                    {
                        rc = UpdateFullnameId_MariaDB(key.ID, fullname);
                    }
                    break;
                case "N1MM":
                    rc = UpdateFullnameById_SQLiteDB(key, fullname);
                    break;
                case "LOG4OM":
                    rc = UpdateFullnameById_LOG4OM_SQLiteDB(key);
                    break;
                default:
                    break;
            }

            return rc;
        }

        /// <summary>
        /// Get Email Address for requested QSO ID
        /// </summary>
        public bool RetrieveEmailAddressFromQrz(string top, bool isRetry)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            SendUpdate("Finding Addresses");

            var query = "";
            switch (_config.LoggingSystem.ToUpper())
            {
                case "HRD":
                    if (_config.UseAccessDB)
                    {
                        if (isRetry)
                        {
                            SendUpdate("Find NOAF Addresses");
                            // Access takes the limit before the field list, e.g. "SELECT TOP 25
                            // COL_PRIMARY_KEY, COL_CALL, ... WHERE ((COL_EMAIL = 'No Address
                            // Found') ...".
                            query = SQL_SelectFields + SQL_Access_Top + top + " " + SQL_FieldsToRetrieve + SQL_FromTable + SQL_WhereNAFEmail;
                        }
                        else
                        {
                            SendUpdate("Find Empty Addresses");
                            query = SQL_SelectFields + SQL_Access_Top + top + " " + SQL_FieldsToRetrieve + SQL_FromTable + SQL_WhereEmptyEmail;
                        }
                    }
                    else
                    {
                        if (isRetry)
                        {
                            SendUpdate("Find NOAF Addresses");
                            // MariaDB takes the same filter with "LIMIT n" at the end.
                            query = SQL_SelectFields + SQL_FieldsToRetrieve + SQL_FromTable + SQL_WhereNAFEmail + SQL_Maria_Top + top;
                        }
                        else
                        {
                            SendUpdate("Find Empty Addresses");
                            query = SQL_SelectFields + SQL_FieldsToRetrieve + SQL_FromTable + SQL_WhereEmptyEmail + SQL_Maria_Top + top;
                        }
                    }
                    break;
                case "N1MM":
                    if (isRetry)
                    {
                        SendUpdate("Find NOAF Addresses");
                        query = SQL_SelectFields + SQL_SQLite_FieldsToRetrieve + SQL_SQLite_FromTable + SQL_WhereNAFEmail + SQL_SQLite_Top + top;
                    }
                    else
                    {
                        SendUpdate("Find Empty Addresses");
                        query = SQL_SelectFields + SQL_SQLite_FieldsToRetrieve + SQL_SQLite_FromTable + SQL_WhereEmptyEmail + SQL_SQLite_Top + top;
                    }
                    break;
                case "LOG4OM":
                    SQLStartDateStr = _config.FromDateDefault.ToString("yyyy-MM-dd", CultureInfo.GetCultureInfo("en"));
                    if (isRetry)
                    {
                        SendUpdate("Find NOAF Addresses");
                        // The date text closes the open LOG4OM condition before the limit is
                        // appended.
                        query = SQL_SelectFields + LOG4OM_SQLite_FieldsToRetrieve + LOG4OM_SQLite_FromTable + LOG4OM_SQLite_WhereNAFEmail + "DATE('" + SQLStartDateStr + "')) " + LOG4OM_SQLite_Top + top;
                    }
                    else
                    {
                        SendUpdate("Find Empty Addresses");
                        query = SQL_SelectFields + LOG4OM_SQLite_FieldsToRetrieve + LOG4OM_SQLite_FromTable + LOG4OM_SQLite_WhereEmptyEmail + "DATE('" + SQLStartDateStr + "')) " + LOG4OM_SQLite_Top + top;
                    }

                    break;
                default:
                    break;
            }

            SendUpdate("Accessing Database");
            switch (_config.LoggingSystem.ToUpper())
            {
                case "HRD":
                    if (_config.UseAccessDB)
                    {
                        RetrieveEmailAddressFromQrz_AccessDB(query);
                    }
                    else
                    {
                        RetrieveEmailAddressFromQrz_MariaDB(query);
                    }
                    break;
                case "N1MM":
                    RetrieveEmailAddressFromQrz_SQLiteDB(query);
                    break;
                case "LOG4OM":
                    RetrieveEmailAddressFromQrz_LOG4OM_SQLiteDB(query);
                    break;
                default:

                    break;
            }

            SendUpdate("Email Address Update Ready");

            return true;
        }

        /// <summary>
        /// Get fullname for requested QSO ID
        /// </summary>
        public bool RetrieveNAMEFromQrz(string top)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            SendUpdate("Finding Names");

            var query = "";

            switch (_config.LoggingSystem.ToUpper())
            {
                case "HRD":
                    if (_config.UseAccessDB)
                    {
                        SendUpdate("Find Empty Name");
                        query = SQL_SelectFields + SQL_Access_Top + top + " " + SQL_FieldsToRetrieve + SQL_FromTable + SQL_WhereNoName;
                    }
                    else
                    {
                        SendUpdate("Find Empty Name");
                        query = SQL_SelectFields + SQL_FieldsToRetrieve + SQL_FromTable + SQL_WhereNoName + SQL_Maria_Top + top;
                    }
                    break;
                case "N1MM":
                    SendUpdate("Find Empty Name");
                    query = SQL_SelectFields + SQL_SQLite_FieldsToRetrieve + SQL_SQLite_FromTable + SQL_WhereNoName + SQL_SQLite_Top + top;
                    break;
                case "LOG4OM":
                    SQLStartDateStr = _config.FromDateDefault.ToString("yyyy-MM-dd", CultureInfo.GetCultureInfo("en"));
                    SendUpdate("Find Empty Name");
                    query = SQL_SelectFields + LOG4OM_SQLite_FieldsToRetrieve + LOG4OM_SQLite_FromTable + LOG4OM_SQLite_SQL_WhereNoName + "DATE('" + SQLStartDateStr + "')) " + LOG4OM_SQLite_Top + top;
                    break;
                default:
                    break;
            }

            SendUpdate("Accessing Database");

            switch (_config.LoggingSystem.ToUpper())
            {
                case "HRD":
                    if (_config.UseAccessDB)
                    {
                        RetrieveFullnameFromQrz_AccessDB(query);
                    }
                    else
                    {
                        RetrieveNameFromQrz_MariaDB(query);
                    }
                    break;
                case "N1MM":
                    RetrieveFullnameFromQrz_SQLiteDB(query);
                    break;
                case "LOG4OM":
                    RetrieveFullnameFromQrz_LOG4OM_SQLiteDB(query);
                    break;
                default:

                    break;
            }

            SendUpdate("Name Update Ready");

            return true;
        }
        #endregion Private window post

        #region Private AccessDB methods

        /// <summary>
        /// OLE DB binds "?" markers by position, not by name, so the parameters must be added in
        /// the order status, date, id. The key must parse as an integer; a non-numeric key throws
        /// FormatException to the caller.
        /// </summary>
        private int UpdateQslStatusById_AccessDB(string key, string status)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            using (_access_connection = new OleDbConnection(_connString))
            {
                _access_connection.Open();

                DateTime dateTime = System.DateTime.Now.Date;
                // In a .NET custom format "/" stands for the current culture's date separator, so
                // the stored text follows the machine culture; the time part is always 00:00:00
                // because Date drops it.
                string dt = dateTime.ToString("yyyy/MM/dd HH:mm:ss");
                var cmd = new OleDbCommand(SQL_UpdateStatusByID + "? " + SQL_UpdateStatusByID2 + "? " + SQL_PrimaryKey + "?", _access_connection);
                cmd.Parameters.AddWithValue("@status", status);
                cmd.Parameters.AddWithValue("@date", dt);
                cmd.Parameters.AddWithValue("@id", int.Parse(key, CultureInfo.InvariantCulture));
                rc = cmd.ExecuteNonQuery();
            }

            _access_connection.Close();

            return rc;
        }

        /// <summary>
        /// Sets COL_EMAIL for one Access row; parameters go in marker order, address then integer
        /// key.
        /// </summary>
        private int UpdateEmailAddressById_AccessDB(string key, string email)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            using (_access_connection = new OleDbConnection(_connString))
            {
                _access_connection.Open();
                var cmd = new OleDbCommand(SQL_updateEmailAddressByID + "? " + SQL_PrimaryKey + "?", _access_connection);
                cmd.Parameters.AddWithValue("@email", email);
                cmd.Parameters.AddWithValue("@id", int.Parse(key, CultureInfo.InvariantCulture));
                rc = cmd.ExecuteNonQuery();
            }

            _access_connection.Close();

            return rc;
        }

        /// <summary>
        /// Sets COL_NAME for one Access row, again address-style: name first, integer key second.
        /// </summary>
        private int UpdateFullnameId_AccessDB(string key, string fullname)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;
            using (_access_connection = new OleDbConnection(_connString))
            {
                _access_connection.Open();
                var cmd = new OleDbCommand(SQL_updateFullnameByID + "? " + SQL_PrimaryKey + "?", _access_connection);
                cmd.Parameters.AddWithValue("@name", fullname);
                cmd.Parameters.AddWithValue("@id", int.Parse(key, CultureInfo.InvariantCulture));
                rc = cmd.ExecuteNonQuery();
            }

            _access_connection.Close();

            return rc;
        }

        /// <summary>
        /// Get Email Address for requested QSO ID
        /// </summary>
        private void RetrieveEmailAddressFromQrz_AccessDB(string query)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            try
            {
                using (_access_connection = new OleDbConnection(_connString))
                {
                    _access_connection.Open();
                    OleDbDataReader reader = null;
                    OleDbCommand cmd = new OleDbCommand(query, _access_connection);
                    reader = cmd.ExecuteReader();
                    if (reader != null && reader.HasRows)
                    {
                        SendUpdate("Access QRZ");
                        _qrzAccess.Login();

                        while (reader.Read())
                        {
                            string col_Primary_key = GetOleString(reader, "COL_PRIMARY_KEY");
                            // Column index 1 is COL_CALL because of the order of
                            // SQL_FieldsToRetrieve.
                            string callsign = reader.GetString(1);

                            string email = _qrzAccess.GetQrzEmail(callsign);
                            SendUpdate("Found " + email);

                            ToProcessListItem item = new ToProcessListItem
                            {
                                ID = col_Primary_key
                            };

                            UpdateEmailAddressById(item, email);
                        }

                        reader.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SendUpdate("Cannot connect to DB.");
                log.Error("Exception in RetrieveEmailAddressFromQrz_AccessDB");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }

            _access_connection.Close();
        }

        /// <summary>
        /// Get Fullname for requested QSO ID
        /// </summary>
        private void RetrieveFullnameFromQrz_AccessDB(string query)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            try
            {
                using (_access_connection = new OleDbConnection(_connString))
                {
                    _access_connection.Open();
                    OleDbDataReader reader = null;
                    OleDbCommand cmd = new OleDbCommand(query, _access_connection);
                    reader = cmd.ExecuteReader();
                    if (reader != null && reader.HasRows)
                    {
                        SendUpdate("Access QRZ");
                        _qrzAccess.Login();

                        while (reader.Read())
                        {
                            string col_Primary_key = GetOleString(reader, "COL_PRIMARY_KEY");
                            string callsign = reader.GetString(1);

                            string fullname = _qrzAccess.GetQrzFullname(callsign);
                            SendUpdate("Found " + fullname);

                            ToProcessListItem item = new ToProcessListItem
                            {
                                ID = col_Primary_key
                            };

                            UpdateFullNameById(item, fullname);
                        }

                        reader.Close();
                    }
                }
            }
            catch (Exception e)
            {
                SendUpdate("Cannot connect to DB.");
                log.Error("Exception in RetrieveFullnameFromQrz_AccessDB");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }

            _access_connection.Close();
        }

        #endregion Private AccessDB methods

        #region Private MariaDB methods

        /// <summary>
        /// MariaDB status update with named parameters; the key is bound as the string received.
        /// The date is local midnight formatted like the Access version, so the same culture rule
        /// for "/" applies.
        /// </summary>
        private int UpdateQslStatusById_MariaDB(string key, string status)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            using (_mysql_connection = new MySqlConnection(_connString))
            {
                _mysql_connection.Open();

                DateTime dateTime = System.DateTime.Now.Date;
                string dt = dateTime.ToString("yyyy/MM/dd HH:mm:ss");
                var cmd = new MySqlCommand(SQL_UpdateStatusByID + "@status " + SQL_UpdateStatusByID2 + "@date " + SQL_PrimaryKey + "@id", _mysql_connection);
                cmd.Parameters.AddWithValue("@status", status);
                cmd.Parameters.AddWithValue("@date", dt);
                cmd.Parameters.AddWithValue("@id", key);
                rc = cmd.ExecuteNonQuery();
            }

            _mysql_connection.Close();

            return rc;
        }

        private int UpdateEmailAddressById_MariaDB(string key, string email)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            // and limit silly characters
            if (email.Length > 32)
            {
                email = "No Address Found";
            }

            using (_mysql_connection = new MySqlConnection(_connString))
            {
                _mysql_connection.Open();
                var cmd = new MySqlCommand(SQL_updateEmailAddressByID + "@email " + SQL_PrimaryKey + "@id", _mysql_connection);
                cmd.Parameters.AddWithValue("@email", email);
                cmd.Parameters.AddWithValue("@id", key);
                rc = cmd.ExecuteNonQuery();
            }

            _mysql_connection.Close();

            return rc;
        }

        private int UpdateFullnameId_MariaDB(string key, string fullname)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var rc = 0;

            // Names up to 128 characters are stored unchanged; longer ones are cut to their first
            // 126 characters.
            if (fullname.Length > 128)
            {
                fullname = fullname.Substring(0, 126);
            }

            using (_mysql_connection = new MySqlConnection(_connString))
            {
                _mysql_connection.Open();
                var cmd = new MySqlCommand(SQL_updateFullnameByID + "@name " + SQL_PrimaryKey + "@id", _mysql_connection);
                cmd.Parameters.AddWithValue("@name", fullname);
                cmd.Parameters.AddWithValue("@id", key);
                rc = cmd.ExecuteNonQuery();
            }

            _mysql_connection.Close();

            return rc;
        }

        /// <summary>
        /// Get Email Address for requested QSO ID
        /// </summary>
        private void RetrieveEmailAddressFromQrz_MariaDB(string query)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            try
            {
                using (_mysql_connection = new MySqlConnection(_connString))
                {
                    _mysql_connection.Open();
                    MySqlDataReader reader = new MySqlCommand(query, _mysql_connection).ExecuteReader();
                    if ((reader != null) && (reader.HasRows))
                    {
                        SendUpdate("Access QRZ");
                        _qrzAccess.Login();

                        while (reader.Read())
                        {
                            string CALL_PrimaryKey = GetSQLString(reader, "COL_PRIMARY_KEY");
                            string callsign = reader.GetString(1);
                            string email = _qrzAccess.GetQrzEmail(callsign);
                            string fullname = _qrzAccess.GetQrzFullname(callsign);

                            SendUpdate("Found " + email);

                            ToProcessListItem item = new ToProcessListItem
                            {
                                ID = CALL_PrimaryKey
                            };

                            UpdateEmailAddressById(item, email);
                        }
                    }
                }
            }
            catch (MySqlException sqlex)
            {
                log.Error("Exception in RetrieveEmailAddressFromQrz_MariaDB");
                switch (sqlex.Number)
                {
                    case 0:
                        SendUpdate("Cannot connect to server.");
                        log.Error("Cannot connect to server.");
                        log.Error(sqlex.StackTrace);
                        break;
                    case 1045:
                        SendUpdate("Invalid username/password");
                        log.Error("Invalid username/password");
                        log.Error(sqlex.StackTrace);
                        break;
                    default:
                        log.Error(sqlex.StackTrace);
                        break;
                }
                log.Error(sqlex.Message);
                log.Error(sqlex.StackTrace);
            }
            catch (Exception e)
            {
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// Get Fullname for requested QSO ID
        /// </summary>
        private void RetrieveNameFromQrz_MariaDB(string query)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            try
            {
                using (_mysql_connection = new MySqlConnection(_connString))
                {
                    _mysql_connection.Open();
                    MySqlDataReader reader = new MySqlCommand(query, _mysql_connection).ExecuteReader();
                    if ((reader != null) && (reader.HasRows))
                    {
                        SendUpdate("Access QRZ");
                        _qrzAccess.Login();

                        while (reader.Read())
                        {
                            string CALL_PrimaryKey = GetSQLString(reader, "COL_PRIMARY_KEY");
                            string callsign = reader.GetString(1);

                            string fullname = _qrzAccess.GetQrzFullname(callsign);
                            SendUpdate("Found " + fullname);

                            ToProcessListItem item = new ToProcessListItem
                            {
                                ID = CALL_PrimaryKey
                            };

                            UpdateFullNameById(item, fullname);
                        }
                    }
                }
            }
            catch (MySqlException sqlex)
            {
                log.Error("Exception in RetrieveNameFromQrz_MariaDB");
                switch (sqlex.Number)
                {
                    case 0:
                        SendUpdate("Cannot connect to server.");
                        log.Error("Cannot connect to server.");
                        break;
                    case 1045:
                        SendUpdate("Invalid username/password");
                        log.Error("Invalid username/password");
                        break;
                }
                log.Error(sqlex.Message);
                log.Error(sqlex.StackTrace);
            }
            catch (Exception e)
            {
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }
        }

        #endregion Private MariaDB methods

        #region Private Methods

        /// <summary>
        /// Get String from Access data source
        /// </summary>
        public string GetOleString(OleDbDataReader reader, string fieldName)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var idx = reader.GetOrdinal(fieldName);
            var val = reader.GetValue(idx);

            if ((val == DBNull.Value) || (val == null))
            {
                return "";
            }

            return val.ToString();
        }

        /// <summary>
        /// Get Int from Access data source
        /// </summary>
        public int GetOleInt(OleDbDataReader reader, string fieldName)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var idx = reader.GetOrdinal(fieldName);
            return (Int32)reader.GetValue(idx);
        }

        /// <summary>
        /// Get datetime from Access data source
        /// </summary>
        public DateTime GetOleDateTime(OleDbDataReader reader, string fieldName)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var idx = reader.GetOrdinal(fieldName);
            return (DateTime)reader.GetValue(idx);
        }

        /// <summary>
        /// Get String from MariaDB data source
        /// </summary>
        public string GetSQLString(MySqlDataReader reader, string fieldName)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var idx = reader.GetOrdinal(fieldName);
            var val = reader.GetValue(idx);

            if ((val == DBNull.Value) || (val == null))
            {
                return "";
            }

            return val.ToString();
        }

        /// <summary>
        /// Get Int from MariaDB data source
        /// </summary>
        public int GetSQLInt(MySqlDataReader reader, string fieldName)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var idx = reader.GetOrdinal(fieldName);
            return (Int32)reader.GetValue(idx);
        }

        /// <summary>
        /// Get datetime from MariaDB data source
        /// </summary>
        public DateTime GetSQLDateTime(MySqlDataReader reader, string fieldName)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            var idx = reader.GetOrdinal(fieldName);
            return (DateTime)reader.GetValue(idx);
        }

        /// <summary>
        /// Process the new data and mark it as qsl sent status = 'Y'
        /// </summary>
        public bool ProcessNewData(string top)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            List<ToProcessListItem> keys = new List<ToProcessListItem>();

            switch (_config.LoggingSystem.ToUpper())
            {
                case "HRD":
                    if (_config.UseAccessDB)
                    {
                        keys = ProcessNewData_AccessDB(top);
                    }
                    else
                    {
                        keys = ProcessNewData_MariaDB(top);
                    }
                    break;
                case "N1MM":
                    keys = ProcessNewData_SQLiteDB(top);
                    break;
                case "LOG4OM":
                    keys = ProcessNewData_LOG4OM_SQLiteDB(top);
                    break;
                default:

                    break;
            }

            // Marking happens only after the whole send loop, so contacts mailed before an
            // exception inside the loop are still marked.
            ProcessIDs(keys);

            SendUpdate("Qsl's sending Ready");

            return true;
        }

        /// <summary>
        /// Update Qsl status for all processed items
        /// </summary>
        private void ProcessIDs(IEnumerable<ToProcessListItem> list)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            SendUpdate("Marking QSO's in Logbook");

            foreach (ToProcessListItem item in list)
            {
                switch (_config.LoggingSystem.ToUpper())
                {
                    case "HRD":
                        if (item.WasSent) { UpdateQslStatusById(item, "Y"); }
                        if (!item.WasSent)
                        {
                            if (item.INFO.Equals("FAILED"))
                            {
                                UpdateQslStatusById(item, "I");
                            }
                            if (item.INFO.Equals("SKIPPED"))
                            {
                                UpdateQslStatusById(item, "I");
                            }
                        }
                        break;
                    case "N1MM":
                        UpdateQslStatusById(item, "Y");
                        break;
                    case "LOG4OM":
                        if (item.WasSent)
                        {
                            UpdateQslStatusById(item, "Yes");
                        }
                        else
                        {
                            if (item.INFO.Equals("FAILED"))
                            {
                                UpdateQslStatusById(item, "Invalid");
                            }
                            if (item.INFO.Equals("SKIPPED"))
                            {
                                UpdateQslStatusById(item, "Invalid");
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Process data for requested number of rows
        /// </summary>
        private List<ToProcessListItem> ProcessNewData_AccessDB(string top)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            QslCardObject _properties = new QslCardObject();
            Email _eMailSender = new Email();
            // get list of key values so they can be updated later
            List<ToProcessListItem> keys = new List<ToProcessListItem>();

            int cnt = 0;

            string myRetDataStr = "";

            if (_config.UseV5StyleDB)
            {
                // UseV5StyleDB selects the field list without COL_SUBMODE, and the loop below then
                // must not read that column.
                myRetDataStr = SQL_SelectFields + SQL_Access_Top + top + " " + SQL_FieldsToRetrieveV5 + SQL_FromTable + SQL_WhereNew;
            }
            else
            {
                myRetDataStr = SQL_SelectFields + SQL_Access_Top + top + " " + SQL_FieldsToRetrieve + SQL_FromTable + SQL_WhereNew;
            }
            if (_config.DebugMode)
            {
                log.Info(myRetDataStr);
            }


            try
            {
                using (_access_connection = new OleDbConnection(_connString))
                {
                    if (_config.DebugMode)
                    {
                        log.Info("Reading DB");
                    }

                    _access_connection.Open();
                    if (_config.DebugMode)
                    {
                        log.Info("DB Open");
                    }

                    OleDbCommand cmd = new OleDbCommand(myRetDataStr, _access_connection);
                    if (_config.DebugMode)
                    {
                        log.Info("DB Command Created");
                    }

                    OleDbDataReader reader = cmd.ExecuteReader();
                    if (_config.DebugMode)
                    {
                        log.Info("DB Command Executed");
                    }

                    if ((reader != null) && (reader.HasRows))
                    {
                        if (_config.DebugMode)
                        {
                            log.Info("Rows returned");
                        }
                        while (reader.Read())
                        {
                            if (_config.DebugMode)
                            {
                                log.Info("Process Row");
                            }

                            string email = GetOleString(reader, "COL_EMAIL");
                            // SQL_WhereNew lets empty-string addresses through, so this test drops
                            // them here; having no item, they stay unsent and unmarked and come
                            // back on the next run.
                            if ((email != null) && (!email.Equals("")))
                            {
                                // The sender call sign is chosen by AdifHelper from the station,
                                // operator and owner call columns and the configured QRZ login id.
                                _properties.CallSignFrom = AdifHelper.SelectSenderCallSign(
                                            GetOleString(reader, "COL_STATION_CALLSIGN"),
                                            GetOleString(reader, "COL_OPERATOR"),
                                            GetOleString(reader, "COL_OWNER_CALLSIGN"),
                                            _config.QRZ_LOOKUP_ID
                                            );
                                if (_config.DebugMode)
                                {
                                    log.Info("Using CallSignFrom = " + _properties.CallSignFrom);
                                }
                                _properties.CallSignTo = GetOleString(reader, "COL_CALL");
                                _properties.DateQso = GetOleDateTime(reader, "COL_TIME_ON");
                                _properties.ReceiveReport = GetOleString(reader, "COL_RST_RCVD");
                                _properties.SendReport = GetOleString(reader, "COL_RST_SENT");
                                _properties.Band = GetOleString(reader, "COL_BAND");
                                _properties.Band_rx = GetOleString(reader, "COL_BAND_RX");
                                // An empty receive band defaults to the transmit band.
                                if (_properties.Band_rx.Equals(""))
                                {
                                    _properties.Band_rx = _properties.Band;
                                }
                                _properties.Prop_mode = GetOleString(reader, "COL_PROP_MODE");
                                // The stored propagation value "Satellit" is normalised to "SAT"
                                // before the card is built.
                                if (_properties.Prop_mode.Equals("Satellit"))
                                {
                                    _properties.Prop_mode = "SAT";
                                }

                                _properties.Sat_Name = GetOleString(reader, "COL_SAT_NAME");
                                // A QO-100 contact whose receive band is still empty gets "3cm".
                                if ((_properties.Sat_Name.Equals("QO-100")) && (_properties.Band_rx.Equals("")))
                                {
                                    _properties.Band_rx = "3cm";
                                }
                                // The integer frequency is divided by 1,000,000, e.g. 14074000
                                // becomes 14.074.
                                float f = (float)GetOleInt(reader, "COL_FREQ") / 1000000;
                                _properties.Freq = f;
                                _properties.Mode = GetOleString(reader, "COL_MODE");
                                if (_config.UseV5StyleDB)
                                {
                                    _properties.SubMode = "";
                                }
                                else
                                {
                                    _properties.SubMode = GetOleString(reader, "COL_SUBMODE");
                                }
                                    _properties.EmailAddressTo = email;

                                string mycall = _properties.CallSignTo;

                                if (OptOut.MustSkip(mycall, _config))
                                {
                                    SendUpdate("Qsl's process skipped for " + mycall);
                                    UpdateSentLog(mycall, _properties.Mode, _properties.Band, _properties.DateQso.ToShortDateString(), _properties.EmailAddressTo, "WAS SKIPPED DUE TO OPTOUT");

                                    // Opted-out contacts get an item keyed by primary key with
                                    // INFO "SKIPPED", which ProcessIDs turns into "I".
                                    ToProcessListItem itemP = new ToProcessListItem
                                    {
                                        ID = GetOleString(reader, "COL_PRIMARY_KEY"),
                                        REF = "",
                                        INFO = "SKIPPED",
                                        WasSent = false
                                    };

                                    keys.Add(itemP);

                                }
                                else
                                {
                                    // The same pacing pattern as the other backends: DelayIfNeeded
                                    // gets the running mail count and only real send attempts
                                    // increase it.
                                    cnt = _eMailSender.DelayIfNeeded(cnt);

                                    bool rc = _eMailSender.SendEmail(_properties);
                                    string status = "";
                                    cnt++;

                                    if (rc)
                                    {
                                        SendUpdate("Qsl's sent to : " + _properties.CallSignTo);
                                        UpdateSentLog(mycall, _properties.Mode, _properties.Band, _properties.DateQso.ToShortDateString(), _properties.EmailAddressTo, "WAS SENT");
                                        status = "SUCCESS";
                                    }
                                    else
                                    {
                                        SendUpdate("Qsl's sent to : " + _properties.CallSignTo + " Failed");
                                        UpdateSentLog(mycall, _properties.Mode, _properties.Band, _properties.DateQso.ToShortDateString(), _properties.EmailAddressTo, "SENT FAILED");
                                        status = "FAILED";
                                    }

                                    ToProcessListItem item = new ToProcessListItem
                                    {
                                        ID = GetOleString(reader, "COL_PRIMARY_KEY"),
                                        REF = "",
                                        INFO = status,
                                        WasSent = rc
                                    };

                                    keys.Add(item);
                                }
                            }
                        }
                        reader.Close();
                    }
                    _access_connection.Close();
                    if (_config.DebugMode)
                    {
                        log.Info("DB Closed");
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("Exception in ProcessNewData_AccessDB");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }

            return keys;
        }

        /// <summary>
        /// Process data for requested number of rows
        /// </summary>
        private List<ToProcessListItem> ProcessNewData_MariaDB(string top)
        {
            if (_config.DebugMode)
            {
                log.Info(MethodBase.GetCurrentMethod().Name);
            }

            QslCardObject _properties = new QslCardObject();
            Email _eMailSender = new Email();
            // get list of key values so they can be updated later
            List<ToProcessListItem> keys = new List<ToProcessListItem>();

            int cnt = 0;
            SQLStartDateStr = _config.FromDateDefault.ToString("yyyy-MM-dd", CultureInfo.GetCultureInfo("en"));

            string mystrquery = "";
            if (_config.UseV5StyleDB)
            {
                // With UseV5StyleDB the query omits COL_SUBMODE, matching the branch below that
                // leaves SubMode empty.
                mystrquery = SQL_SelectFields + SQL_FieldsToRetrieveV5 + SQL_FromTable + SQL_WhereNew + SQL_Maria_Top + top;
            }
            else
            {
                mystrquery = SQL_SelectFields + SQL_FieldsToRetrieve + SQL_FromTable + SQL_WhereNew + SQL_Maria_Top + top;
            }
            try
            {
                if (_config.DebugMode)
                {
                    log.Info("Reading DB");
                }

                using (_mysql_connection = new MySqlConnection(_connString))
                {
                    _mysql_connection.Open();
                    MySqlDataReader reader = new MySqlCommand(mystrquery, _mysql_connection).ExecuteReader();
                    if ((reader != null) && (reader.HasRows))
                    {
                        while (reader.Read())
                        {
                            _properties.CallSignTo = GetSQLString(reader, "COL_CALL");
                            string email = GetSQLString(reader, "COL_EMAIL");

                            _properties.CallSignFrom = AdifHelper.SelectSenderCallSign(
                                            GetSQLString(reader, "COL_STATION_CALLSIGN"),
                                            GetSQLString(reader, "COL_OPERATOR"),
                                            GetSQLString(reader, "COL_OWNER_CALLSIGN"),
                                            _config.QRZ_LOOKUP_ID
                                            );

                            _properties.DateQso = GetSQLDateTime(reader, "COL_TIME_ON");
                            _properties.ReceiveReport = GetSQLString(reader, "COL_RST_RCVD");
                            _properties.SendReport = GetSQLString(reader, "COL_RST_SENT");
                            _properties.Band = GetSQLString(reader, "COL_BAND");
                            _properties.Band_rx = GetSQLString(reader, "COL_BAND_RX");
                            if (_properties.Band_rx.Equals(""))
                            {
                                _properties.Band_rx = _properties.Band;
                            }
                            _properties.Prop_mode = GetSQLString(reader, "COL_PROP_MODE");
                            if (_properties.Prop_mode.Equals("Satellit"))
                            {
                                _properties.Prop_mode = "SAT";
                            }
                            _properties.Sat_Name = GetSQLString(reader, "COL_SAT_NAME");
                            if ((_properties.Sat_Name.Equals("QO-100")) && (_properties.Band_rx.Equals("")))
                            {
                                _properties.Band_rx = "3cm";
                            }
                            // Same scaling as Access: the integer column divided by 1,000,000,
                            // e.g. 7074000 becomes 7.074.
                            float f = (float)GetSQLInt(reader, "COL_FREQ") / 1000000;
                            _properties.Freq = f;
                            _properties.Mode = GetSQLString(reader, "COL_MODE");
                            if (_config.UseV5StyleDB)
                            {
                                _properties.SubMode = "";
                            }
                            else
                            {
                                _properties.SubMode = GetSQLString(reader, "COL_SUBMODE");
                            }
                            _properties.EmailAddressTo = email;

                            string mycall = _properties.CallSignTo;

                            if (OptOut.MustSkip(mycall, _config))
                            {
                                SendUpdate("Qsl's process skipped for " + mycall);
                                UpdateSentLog(mycall, _properties.Mode, _properties.Band, _properties.DateQso.ToShortDateString(), _properties.EmailAddressTo, "WAS SKIPPED DUE TO OPTOUT");

                                ToProcessListItem itemP = new ToProcessListItem
                                {
                                    ID = GetSQLString(reader, "COL_PRIMARY_KEY"),
                                    REF = "",
                                    INFO = "SKIPPED",
                                    WasSent = false
                                };

                                keys.Add(itemP);

                            }
                            else
                            {
                                cnt = _eMailSender.DelayIfNeeded(cnt);

                                bool rc = _eMailSender.SendEmail(_properties);
                                string status = "";
                                cnt++;

                                if (rc)
                                {
                                    SendUpdate("Qsl's sent to : " + _properties.CallSignTo);
                                    UpdateSentLog(mycall, _properties.Mode, _properties.Band, _properties.DateQso.ToShortDateString(), _properties.EmailAddressTo, "WAS SENT");
                                    status = "SUCCESS";
                                }
                                else
                                {
                                    SendUpdate("Qsl's sent to : " + _properties.CallSignTo + " Failed");
                                    UpdateSentLog(mycall, _properties.Mode, _properties.Band, _properties.DateQso.ToShortDateString(), _properties.EmailAddressTo, "SENT FAILED");
                                    status = "FAILED";
                                }

                                ToProcessListItem item = new ToProcessListItem
                                {
                                    ID = GetSQLString(reader, "COL_PRIMARY_KEY"),
                                    REF = "",
                                    INFO = status,
                                    WasSent = rc
                                };

                                keys.Add(item);
                            }
                        }
                    }
                    reader.Close();
                    if (_config.DebugMode)
                    {
                        log.Info("DB Closed");
                    }
                }
                _mysql_connection.Close();
            }
            catch (MySqlException sqlex)
            {
                log.Error("Exception in ProcessNewData_MariaDB");
                // Connection failures (number 0) and rejected credentials (1045) get user
                // messages; the keys collected so far are still returned.
                switch (sqlex.Number)
                {
                    case 0:
                        SendUpdate("Cannot connect to server.");
                        log.Error("Cannot connect to server.");
                        break;
                    case 1045:
                        SendUpdate("Invalid username/password");
                        log.Error("Invalid username/password");
                        break;
                }
                log.Error(sqlex.StackTrace);
            }
            catch (Exception e)
            {
                log.Error("ProcessNewData_MariaDB");
                log.Error(e.Message);
                log.Error(e.StackTrace);
            }

            return keys;
        }

        /// <summary>
        /// Writes one line to the sent log, e.g. "CALL QSO ON &lt;date&gt; ON BAND 20m IN MODE FT8
        /// TO &lt;address&gt; WAS SENT"; the date comes from ToShortDateString and so follows the
        /// machine culture.
        /// </summary>
        private void UpdateSentLog(string callsign, string mode, string band, string date, string emailaddress, string statusmsg)
        {
            Sent_log.Info(callsign + " QSO ON " + date + " ON BAND " + band + " IN MODE " + mode + " TO " + emailaddress + " " + statusmsg);
        }


        /// <summary>
        /// Send an update on processes status
        /// </summary>
        private void SendUpdate(string data)
        {
            // Wraps the text in a new LogEventArgs tagged "UPDATE" and raises OnMessageReceived
            // with this instance as the sender.
            _agr = new LogEventArgs
            {
                Data = data,
                EventText = "UPDATE"
            };
            OnMessageReceived?.Invoke(this, _agr);
        }

        #endregion Private Methods
    }
}
