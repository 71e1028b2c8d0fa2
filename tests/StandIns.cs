using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using MimeKit;
using MySql.Data.MySqlClient;
using Xunit;

// The programs keep their settings in shared static stores, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hamradio.Tests
{
    /// <summary>
    /// What stubs/setup.sh starts, and helpers to reset the stand-in data.
    /// </summary>
    public static class StandIns
    {
        public const string QrzUser = "DL1TEST";
        public const string QrzPassword = "secret";
        public const string SmtpHost = "127.0.0.1";
        public const int SmtpPort = 2525;
        /// <summary>The same server with STARTTLS; its certificate names other hosts.</summary>
        public const int SmtpTlsPort = 2526;
        public const string SmtpUser = "hamradio";
        public const string SmtpPassword = "smtppass";
        public const string MailStore = "/var/lib/hamradio-stubs/mail";
        public const string MariaUser = "hrd";
        public const string MariaPassword = "hrdpass";
        public const string MariaDatabase = "HRD";

        /// <summary>
        /// Walks up from the test binaries' folder until one holds Hamradio.sln; if no ancestor
        /// does, GetDirectoryName reaches null and Path.Combine throws.
        /// </summary>
        public static string RepoRoot
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Hamradio.sln")))
                {
                    dir = Path.GetDirectoryName(dir);
                }
                return dir;
            }
        }

        public static string StubFile(string name) => Path.Combine(RepoRoot, "stubs", name);

        public static string NewTempFolder()
        {
            // The "N" format is 32 hex digits with no hyphens, so each call gets a fresh, empty
            // folder; nothing here deletes it afterwards.
            string dir = Path.Combine(Path.GetTempPath(), "hamradio-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Reloads stubs/hrd_mariadb.sql into the HRD stand-in database.
        /// </summary>
        public static void ResetHrdLogbook()
        {
            using (var connection = new MySqlConnection($"SERVER=localhost;PORT=3306;UID={MariaUser};PASSWORD={MariaPassword};DATABASE={MariaDatabase}"))
            {
                connection.Open();
                // MySqlScript runs the file's statements one by one over this open connection,
                // rebuilding the tables to their stubbed contents.
                new MySqlScript(connection, File.ReadAllText(StubFile("hrd_mariadb.sql"))).Execute();
            }
        }

        public static List<Dictionary<string, object>> QueryHrd(string sql)
        {
            using (var connection = new MySqlConnection($"SERVER=localhost;PORT=3306;UID={MariaUser};PASSWORD={MariaPassword};DATABASE={MariaDatabase}"))
            {
                connection.Open();
                // Read drains and closes the reader before the using block closes the connection,
                // so the returned rows stay usable.
                return Read(new MySqlCommand(sql, connection).ExecuteReader());
            }
        }

        /// <summary>
        /// A new SQLite file made from one of the stand-in scripts (n1mm.sql, log4om.sql).
        /// </summary>
        public static string NewSqliteLog(string script)
        {
            // For "n1mm.sql" this gives <temp>/hamradio-tests/<guid>/n1mm.s3db; opening the
            // connection creates the empty file.
            string path = Path.Combine(NewTempFolder(), Path.GetFileNameWithoutExtension(script) + ".s3db");
            using (var connection = new SQLiteConnection("Data Source=" + path))
            {
                connection.Open();
                new SQLiteCommand(File.ReadAllText(StubFile(script)), connection).ExecuteNonQuery();
            }
            return path;
        }

        public static List<Dictionary<string, object>> QuerySqlite(string path, string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + path))
            {
                connection.Open();
                return Read(new SQLiteCommand(sql, connection).ExecuteReader());
            }
        }

        private static List<Dictionary<string, object>> Read(System.Data.IDataReader reader)
        {
            var rows = new List<Dictionary<string, object>>();
            using (reader)
            {
                while (reader.Read())
                {
                    // Keys ignore case, so tests may name columns in any casing; if a result
                    // repeats a column name, the later value wins.
                    var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // DBNull becomes a plain null so tests can compare against null.
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// Names of the messages the SMTP stand-in holds now.
        /// </summary>
        public static HashSet<string> StoredMails()
        {
            // Creating the folder first keeps GetFiles from throwing before any mail has arrived;
            // MailsSince does not do this, so call this method first.
            Directory.CreateDirectory(MailStore);
            return new HashSet<string>(Directory.GetFiles(MailStore));
        }

        /// <summary>
        /// The messages stored since <paramref name="before"/>, oldest first.
        /// </summary>
        public static List<MimeMessage> MailsSince(HashSet<string> before)
        {
            // Only paths absent from the snapshot count, and they are sorted by their path
            // strings.
            return Directory.GetFiles(MailStore).Where(f => !before.Contains(f)).OrderBy(f => f)
                .Select(f => MimeMessage.Load(f)).ToList();
        }

        /// <summary>
        /// A plain JPEG of the given size in one colour.
        /// </summary>
        public static void MakeJpeg(string path, int width, int height, Color color)
        {
            using (var bmp = new Bitmap(width, height))
            {
                using (var gr = Graphics.FromImage(bmp))
                {
                    // The Graphics is disposed before Save, so the fill is finished when the
                    // bitmap is written as JPEG.
                    gr.Clear(color);
                }
                bmp.Save(path, ImageFormat.Jpeg);
            }
        }
    }
}
