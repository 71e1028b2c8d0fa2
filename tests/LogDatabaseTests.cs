/*
 * Drives LogDatabase the way QslCreator's buttons do, for the HRD logbook on MariaDB and for the
 * N1MM and LOG4OM logbooks in SQLite files. Every test first saves a full configuration through
 * QslCreatorSetup.Store and only then creates a LogDatabase, so each instance is built after its
 * settings are stored. Messages the instances raise are gathered in one list for assertions.
 * Results are read straight from the logbook tables and from the mails delivered since a count
 * taken before each step. The HRD tests reset the shared logbook first because every run changes
 * its rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using log4net.Config;
using LORVIMEX.Common.Hamradio;
using MimeKit;
using QslCreator.Database;
using QslCreator.UdpCom;
using Xunit;
using static QslCreator.Common.EventObject;

namespace Hamradio.Tests
{
    /// <summary>
    /// 005 QslCreator's database mode: each button's LogDatabase call, on the stand-in logbooks
    /// of HRD (MariaDB), N1MM and LOG4OM (SQLite), with the SMTP and QRZ stand-ins.
    /// </summary>
    public class LogDatabaseTests
    {
        /// <summary>
        /// Collects every text that any LogDatabase opened by the test raises; xUnit creates a new
        /// class instance per test, so the list starts empty each time.
        /// </summary>
        private readonly List<string> messages = new List<string>();

        private LogDatabase Open(string loggingSystem, Action<QSLCreator.ConfigQslCreator> change = null)
        {
            // Settings are saved before the constructor runs. Store starts from the saved
            // configuration, so fields it does not set keep values from earlier calls.
            QslCreatorSetup.Store(loggingSystem, change);
            var db = new LogDatabase();
            // The event args are cast to LogEventArgs to reach Data, the message text.
            db.OnMessageReceived += (s, e) => messages.Add(((LogEventArgs)e).Data);
            return db;
        }

        private static int[] Counts(LogDatabase db)
        {
            // Order of the four counts: new rows, rows without an address, rows whose address was
            // not found, and rows without a name.
            return new[] { db.ReadCountNewRows(), db.ReadCountEmailAddressRows(false), db.ReadCountEmailAddressRows(true), db.ReadCountNoNames() };
        }

        private static Dictionary<string, string> HrdColumn(string column)
        {
            // Maps each call to the text of one column. The column name is spliced into the SQL,
            // so only fixed names may be passed, and a duplicate call would make ToDictionary
            // throw.
            return StandIns.QueryHrd("SELECT COL_CALL, " + column + " FROM TABLE_HRD_CONTACTS_V01")
                .ToDictionary(r => (string)r["COL_CALL"], r => r[column]?.ToString());
        }

        [Fact]
        public void HrdCountsNewUnknownNotFoundAndNameless()
        {
            StandIns.ResetHrdLogbook();
            // After a reset the logbook has three new contacts, two without an address, one marked
            // not found and three without a name.
            Assert.Equal(new[] { 3, 2, 1, 3 }, Counts(Open("HRD")));
        }

        [Fact]
        public void HrdProcessNewSendsACardPerNewContactAndMarksThem()
        {
            StandIns.ResetHrdLogbook();
            // log4net is configured from the application's config file so that the sent log read
            // further down is written.
            XmlConfigurator.Configure(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QslCreator.exe.config")));
            var before = StandIns.StoredMails();
            // BCC goes to an archive address, and the throttle pauses one second after every
            // single mail.
            LogDatabase db = Open("HRD", c => { c.SendBcc = true; c.SMTPEmailBCC = "archive@example.org"; c.SMTPThrottle = true; c.SMTPThrottleWaitTimeEveryXEmails = 1; c.SMTPThrottleWaitTimeInSec = 1; });

            var watch = Stopwatch.StartNew();
            Assert.True(db.ProcessNewData("10"));
            // Two mails with a one-second pause after each one mean the second waits, so at least
            // 1000 ms must elapse.
            Assert.True(watch.ElapsedMilliseconds >= 1000, "the second mail waits for the throttle");

            List<MimeMessage> mails = StandIns.MailsSince(before);
            // Subjects follow the template from Store. The first shows mode and submode as
            // MFSK/FT4, the second plain FT8, and the mails go out in this order.
            Assert.Equal(new[] { "eQSL W1AW de DL1TEST 20m MFSK/FT4", "eQSL G4XYZ de DL1TEST 40m FT8" }, mails.Select(m => m.Subject));
            // With SendBcc, the envelope lists the BCC address after the contacted station.
            Assert.Equal("w1aw@example.org, archive@example.org", mails[0].Headers["X-Envelope-To"]);
            Assert.StartsWith("Dear W1AW, QSO on 02 Nov 2026 18:30 UTC, 14.074 MHz, report -10/-12. 73 de DL1TEST", mails[0].TextBody);
            // The card's file name starts with the call, the own call and the mode.
            Assert.Contains("W1AW_DL1TEST_MFSK_", mails[0].Attachments.OfType<MimePart>().Single().FileName);
            // OH2OPT is on the opt-out list set by Store, so its contact produces a message
            // instead of a mail.
            Assert.Contains("Qsl's process skipped for OH2OPT", messages);

            Dictionary<string, string> sent = HrdColumn("COL_QSL_SENT");
            Assert.Equal("Y", sent["W1AW"]);
            Assert.Equal("Y", sent["G4XYZ"]);
            Assert.Equal("I", sent["OH2OPT"]);
            Assert.Equal("N", sent["DL1ABC"]);
            string sentLog = File.ReadAllText(GlobalLogging.GetLogFileName("QslCreatorSentLog"));
            Assert.Contains("W1AW QSO ON", sentLog);
            // The sent log records the skipped contact as well as the mailed ones.
            Assert.Contains("OH2OPT QSO ON", sentLog);

            // a second run finds nothing new
            before = StandIns.StoredMails();
            // Every processed row, sent or skipped, has left the new set, so the count is zero and
            // a second run sends nothing.
            Assert.Equal(0, db.ReadCountNewRows());
            db.ProcessNewData("10");
            Assert.Empty(StandIns.MailsSince(before));
        }

        [Fact]
        public void HrdDebugMailsGoToTheSenderAndFailedSendsAreMarkedInvalid()
        {
            StandIns.ResetHrdLogbook();
            var before = StandIns.StoredMails();
            // With DebugEmails the only mail goes to the own sender address, yet W1AW is still
            // marked sent.
            Open("HRD", c => c.DebugEmails = true).ProcessNewData("1");
            Assert.Equal("dl1test@example.org", StandIns.MailsSince(before).Single().Headers["X-Envelope-To"]);
            Assert.Equal("Y", HrdColumn("COL_QSL_SENT")["W1AW"]);

            Open("HRD", c => c.SMTPPw = "wrong").ProcessNewData("1");
            Assert.Equal("I", HrdColumn("COL_QSL_SENT")["G4XYZ"]);
        }

        [Fact]
        public void HrdAddressesAndNamesComeFromQrz()
        {
            StandIns.ResetHrdLogbook();
            // Both rows get the not-found marker, and G4XYZ is also set unsent, so the two differ
            // in their sent flag.
            StandIns.QueryHrd("UPDATE TABLE_HRD_CONTACTS_V01 SET COL_EMAIL = 'No Address Found' WHERE COL_CALL = 'K1SENT'");
            StandIns.QueryHrd("UPDATE TABLE_HRD_CONTACTS_V01 SET COL_EMAIL = 'No Address Found', COL_QSL_SENT = 'N' WHERE COL_CALL = 'G4XYZ'");
            LogDatabase db = Open("HRD");

            // With false, only rows without any address are looked up, and rows holding the marker
            // are left alone.
            db.RetrieveEmailAddressFromQrz("10", false);
            Dictionary<string, string> email = HrdColumn("COL_EMAIL");
            // The address is stored cut to 31 characters, as the session lookup returns it.
            Assert.Equal("anna.becker.hamburg.station@exa", email["DL1ABC"]);
            Assert.Equal("ja1nol@example.org", email["JA1NOL"]);
            Assert.Equal("No Address Found", email["G4XYZ"]);

            // With true, marked rows are retried: the unsent G4XYZ gets its address, ZZ9ZZZ, which
            // the service does not know, keeps the marker, and K1SENT keeps it too.
            db.RetrieveEmailAddressFromQrz("10", true);
            email = HrdColumn("COL_EMAIL");
            Assert.Equal("g4xyz@example.org", email["G4XYZ"]);
            Assert.Equal("No Address Found", email["ZZ9ZZZ"]);
            Assert.Equal("No Address Found", email["K1SENT"]);

            // Names are filled from the record's first-name field, and unknown calls get the text
            // unknown.
            db.RetrieveNAMEFromQrz("10");
            Dictionary<string, string> name = HrdColumn("COL_NAME");
            Assert.Equal("Grace", name["G4XYZ"]);
            Assert.Equal("Anna", name["DL1ABC"]);
            Assert.Equal("unknown", name["ZZ9ZZZ"]);
            Assert.Equal("Hiram", name["W1AW"]);
        }

        [Fact]
        public void TestButtonsTellAReachableLogbookFromAnUnreachableOne()
        {
            // Each Open stores the settings again, so only the second instance carries the wrong
            // database password.
            Assert.True(Open("HRD").TestMariaDBServerAccess());
            LogDatabase refused = Open("HRD", c => c.MariaDatabasePassword = "wrong");
            Assert.False(refused.TestMariaDBServerAccess());
            // A logbook that cannot be reached counts as having no new rows.
            Assert.Equal(0, refused.ReadCountNewRows());
            // MySql.Data reports a refused login with number 0
            Assert.Contains("Cannot connect to server.", messages);

            string n1mm = StandIns.NewSqliteLog("n1mm.sql");
            Assert.True(Open("N1MM", c => c.SQLiteDBPath = n1mm).TestSqliteAccess("N1MM"));
            LogDatabase missing = Open("LOG4OM", c => c.LOG4OM_SQLiteDBPath = "/no/such/folder/log4om.SQLite");
            // A path in a folder that does not exist fails the test, yields zero counts and raises
            // the Cannot connect to DB. message.
            Assert.False(missing.TestSqliteAccess("LOG4OM"));
            Assert.Equal(0, missing.ReadCountNewRows());
            Assert.Contains("Cannot connect to DB.", messages);
        }

        private static Dictionary<string, object> N1mmRow(string path, string call)
        {
            // Joins the N1MM log table with the QSL table on call and timestamp. The call is
            // spliced into the SQL and must match exactly one row.
            return StandIns.QuerySqlite(path, "SELECT LOG.CALL, LOG.Name, QSL.COL_EMAIL, QSL.COL_QSL_SENT FROM DXLOG AS LOG JOIN DXQSL AS QSL ON LOG.CALL = QSL.CALL AND LOG.TS = QSL.TS WHERE LOG.CALL = '" + call + "'").Single();
        }

        [Fact]
        public void N1mmLogIsPreparedSyncedFilledFromQrzAndProcessed()
        {
            string path = StandIns.NewSqliteLog("n1mm.sql");
            LogDatabase db = Open("N1MM", c => c.SQLiteDBPath = path);
            // The QSL table and view are prepared first, and the checks and counts below read
            // them.
            Assert.True(db.PrepareN1MMDatabaseStructure());
            Assert.True(db.CheckN1MMTable());
            Assert.True(db.CheckN1MMView1());
            // every contact starts without an address; G4XYZ and DL1ABC have no name
            Assert.Equal(new[] { 0, 4, 0, 2 }, Counts(db));

            // A contact added to the log after preparation reaches the QSL table only through
            // SyncN1MMLogEntries.
            StandIns.QuerySqlite(path, "INSERT INTO DXLOG (TS, CALL, Name, Band, Freq, Mode, SNT, RCV, Operator) VALUES ('2026-11-08 08:00:00', 'JA1NOL', '', '15m', 21.074, 'FT8', '-02', '-07', 'DL1TEST')");
            db.SyncN1MMLogEntries();
            // The four prepared rows plus the synced one make 5; SQLite returns COUNT as a long,
            // hence 5L.
            Assert.Equal(5L, StandIns.QuerySqlite(path, "SELECT COUNT(*) AS N FROM DXQSL").Single()["N"]);

            // Addresses and names are filled before processing; the counts above show no new rows
            // while all four contacts lacked an address.
            db.RetrieveEmailAddressFromQrz("10", false);
            Assert.Equal("w1aw@example.org", N1mmRow(path, "W1AW")["COL_EMAIL"]);
            db.RetrieveNAMEFromQrz("10");
            Assert.Equal("Grace", N1mmRow(path, "G4XYZ")["Name"]);
            Assert.Equal("Anna", N1mmRow(path, "DL1ABC")["Name"]);

            var before = StandIns.StoredMails();
            db.ProcessNewData("10");
            List<MimeMessage> mails = StandIns.MailsSince(before);
            // Split(' ')[1] takes the callsign from a subject such as eQSL W1AW de DL1TEST 20m
            // FT8. The mails follow log order, and none goes to OH2OPT.
            Assert.Equal(new[] { "W1AW", "G4XYZ", "DL1ABC", "JA1NOL" }, mails.Select(m => m.Subject.Split(' ')[1]));
            Assert.Contains("report -10/-12", mails[0].TextBody);
            Assert.Single(mails[0].Attachments);
            Assert.Equal("Y", N1mmRow(path, "W1AW")["COL_QSL_SENT"]);
            // OH2OPT gets no mail, but its row is marked Y as well, so no new rows remain.
            Assert.Equal("Y", N1mmRow(path, "OH2OPT")["COL_QSL_SENT"]);
            Assert.Equal(0, db.ReadCountNewRows());
        }

        private static string Log4omQsl(string path, int id)
        {
            // Unpacks one contact's qsoconfirmations JSON array and returns its QSL entry as S, SV
            // and the first four characters of SD joined by slashes, for example Yes/Electronic/
            // followed by the year.
            return (string)StandIns.QuerySqlite(path, "SELECT json_extract(value, '$.S') || '/' || json_extract(value, '$.SV') || '/' || substr(json_extract(value, '$.SD'), 1, 4) AS Q FROM Log, json_each(Log.qsoconfirmations) WHERE json_extract(value, '$.CT') = 'QSL' AND qsoid = " + id).Single()["Q"];
        }

        [Fact]
        public void Log4omCountsFromTheStartDateAndConfirmsWhatWasSent()
        {
            string path = StandIns.NewSqliteLog("log4om.sql");
            LogDatabase db = Open("LOG4OM", c => c.LOG4OM_SQLiteDBPath = path);
            // Counting begins at FromDateDefault, which Store sets.
            Assert.Equal(new[] { 2, 1, 1, 2 }, Counts(db));

            var before = StandIns.StoredMails();
            db.ProcessNewData("10");
            Assert.Equal("eQSL W1AW de DL1TEST 20m FT8", StandIns.MailsSince(before).Single().Subject);
            string year = DateTime.UtcNow.Year.ToString();
            // Both processed contacts get this year's date: contact 1 is mailed and marked Yes,
            // and contact 2 is marked Invalid without a mail.
            Assert.Equal("Yes/Electronic/" + year, Log4omQsl(path, 1));
            Assert.Equal("Invalid/Electronic/" + year, Log4omQsl(path, 2));
            // the other confirmations of the contact stay as they were
            Assert.Equal("No", StandIns.QuerySqlite(path, "SELECT json_extract(qsoconfirmations, '$[0].S') AS S FROM Log WHERE qsoid = 1").Single()["S"]);
            Assert.Equal(0, db.ReadCountNewRows());

            db.RetrieveEmailAddressFromQrz("10", false);
            // Both address passes run before the name pass, so contact 4 also goes through the
            // retry and still ends with the marker.
            db.RetrieveEmailAddressFromQrz("10", true);
            db.RetrieveNAMEFromQrz("10");
            Dictionary<long, Dictionary<string, object>> rows = StandIns.QuerySqlite(path, "SELECT qsoid, email, name FROM Log").ToDictionary(r => (long)r["qsoid"]);
            Assert.Equal("anna.becker.hamburg.station@exa", rows[3]["email"]);
            Assert.Equal("Anna", rows[3]["name"]);
            Assert.Equal("No Address Found", rows[4]["email"]);
            Assert.Equal("unknown", rows[4]["name"]);
        }

        [Fact]
        public async Task EachUdpDatagramSendsOneNewQsl()
        {
            StandIns.ResetHrdLogbook();
            // Port 0 lets the system pick a free port. Closing the probe frees it for the listener
            // before its number is saved as UDPPort.
            var probe = new UdpClient(0);
            int port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            probe.Close();
            QslCreatorSetup.Store("HRD", c => c.UDPPort = port.ToString());

            // what DatabaseControls' Start button and UdpOnMessageReceived do
            var udp = new UdpListener();
            var processed = new List<Task>();
            // Each datagram starts its own LogDatabase run on the thread pool. The list is locked
            // because the handler runs on the listener's side while the test reads it.
            udp.OnMessageReceived += (s, e) =>
            {
                var db = new LogDatabase();
                lock (processed) { processed.Add(Task.Run(() => db.ProcessNewData("1"))); }
            };
            // EnableListener is called before StartListener, which runs on its own task and reads
            // the port back from the stored configuration.
            udp.EnableListener();
            Task listening = Task.Run(() => udp.StartListener(int.Parse(QslCreator.Configuration.ConfigFunctions.GetConfig(true).UDPPort), IPAddress.Parse("127.0.0.1")));
            // Half a second lets the listener bind before the datagram is sent.
            await Task.Delay(500);

            var before = StandIns.StoredMails();
            using (var sender = new UdpClient())
            {
                byte[] datagram = Encoding.ASCII.GetBytes("<contactinfo>W1AW</contactinfo>");
                sender.Send(datagram, datagram.Length, "127.0.0.1", port);
            }
            // Polls for up to 50 × 100 ms = 5 s until the handler has started a run, then waits
            // for every run to finish before stopping the listener.
            for (int i = 0; i < 50 && processed.Count == 0; i++) await Task.Delay(100);
            await Task.WhenAll(processed);
            udp.DisableListener();
            udp.CloseListener();

            Assert.Single(StandIns.MailsSince(before));
            // K1SENT is left out of the count, so a result of one means the datagram's run marked
            // a single contact, matching the single mail.
            Assert.Equal(1L, StandIns.QueryHrd("SELECT COUNT(*) AS N FROM TABLE_HRD_CONTACTS_V01 WHERE COL_QSL_SENT = 'Y' AND COL_CALL <> 'K1SENT'").Single()["N"]);
        }
    }
}
