/*
 * Exercises the mail kit, the password helpers and the two callsign lookup clients directly, with
 * hosts, ports and accounts taken from StandIns. The mail tests first build a MimeMessage with
 * MailMSG and then hand it to SentEmail, which reports delivery or refusal as a bool. The lookup
 * tests log in before any query, because records and addresses are fetched with the session key
 * that login obtains.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using LORVIMEX.Crypto.Hamradio;
using LORVIMEX.eMail.Hamradio;
using LORVIMEX.OnlineLogs.Hamradio.QRZ;
using LORVIMEX.OnlineLogs.Hamradio.QrzCQ;
using MimeKit;
using Xunit;

namespace Hamradio.Tests
{
    /// <summary>
    /// 001 e-mail, 006 password crypto, 007 QRZ lookups, against the stand-ins.
    /// </summary>
    public class LibraryTests
    {
        [Fact]
        public void MailIsBuiltWithEveryRecipientAndSentWithItsAttachment()
        {
            string attachment = Path.Combine(StandIns.NewTempFolder(), "card.jpg");
            File.WriteAllText(attachment, "card");
            var kit = new SMTPMailKit();
            // The list pairs a real file with a path that does not exist; MailMSG keeps the first
            // and drops the second, which is why exactly one attachment is expected below.
            MimeMessage message = kit.MailMSG(new eMailObject
            {
                MailFrom = new MailAddress("dl1test@example.org"),
                MailTo = new List<MailAddress> { new MailAddress("w1aw@example.org") },
                MailCC = new List<MailAddress> { new MailAddress("cc@example.org") },
                MailBCC = new List<MailAddress> { new MailAddress("bcc@example.org") },
                Subject = "eQSL",
                Body = "73",
                MailAttachmentsPaths = new List<string> { attachment, "/no/such/file.jpg" }
            });
            // Each recipient list lands in its own header of the built message, and Single() also
            // fails if MailMSG added any extra mailbox.
            Assert.Equal("w1aw@example.org", message.To.Mailboxes.Single().Address);
            Assert.Equal("cc@example.org", message.Cc.Mailboxes.Single().Address);
            Assert.Equal("bcc@example.org", message.Bcc.Mailboxes.Single().Address);
            Assert.Single(message.Attachments);

            // The mail count taken before sending lets MailsSince return only what this send
            // delivered, so mails from other tests do not interfere.
            var before = StandIns.StoredMails();
            // The arguments after the password are: no SSL, the generic SMTP type, and no
            // certificate bypass.
            Assert.True(kit.SentEmail(message, StandIns.SmtpHost, StandIns.SmtpPort, StandIns.SmtpUser, StandIns.SmtpPassword, false, SMTPSystemType.GenSMTP, false));
            MimeMessage stored = StandIns.MailsSince(before).Single();
            Assert.Equal("eQSL", stored.Subject);
            // The delivered attachment carries only the file name, not the temp folder it was read
            // from.
            Assert.Equal("card.jpg", stored.Attachments.OfType<MimePart>().Single().FileName);

            // a certificate that does not match the host is accepted only when asked to ignore it
            Assert.False(kit.SentEmail(message, StandIns.SmtpHost, StandIns.SmtpTlsPort, StandIns.SmtpUser, StandIns.SmtpPassword, true, SMTPSystemType.GenSMTP, false));
            Assert.True(kit.SentEmail(message, StandIns.SmtpHost, StandIns.SmtpTlsPort, StandIns.SmtpUser, StandIns.SmtpPassword, true, SMTPSystemType.GenSMTP, true));
        }

        [Fact]
        public void WrongSmtpPasswordIsRefused()
        {
            var kit = new SMTPMailKit();
            // CheckAccess takes the connection arguments of SentEmail without the message and the
            // certificate flag, and answers true only for the right password.
            Assert.True(kit.CheckAccess(StandIns.SmtpHost, StandIns.SmtpPort, StandIns.SmtpUser, StandIns.SmtpPassword, false, SMTPSystemType.GenSMTP));
            Assert.False(kit.CheckAccess(StandIns.SmtpHost, StandIns.SmtpPort, StandIns.SmtpUser, "wrong", false, SMTPSystemType.GenSMTP));
            MimeMessage message = kit.MailMSG(new eMailObject { MailFrom = new MailAddress("dl1test@example.org"), MailTo = new List<MailAddress> { new MailAddress("w1aw@example.org") }, Subject = "s", Body = "b" });
            // With the wrong password the already built message is refused, and SentEmail returns
            // false.
            Assert.False(kit.SentEmail(message, StandIns.SmtpHost, StandIns.SmtpPort, StandIns.SmtpUser, "wrong", false, SMTPSystemType.GenSMTP, false));
        }

        [Fact]
        public void PasswordsDecryptToTheirTextAndEmptyStaysEmpty()
        {
            // Crypt output differs from the input, yet Decrypt restores it exactly.
            string stored = PasswordCrypt.Crypt("my secret");
            Assert.NotEqual("my secret", stored);
            Assert.Equal("my secret", PasswordCrypt.Decrypt(stored));
            // Empty input passes through untouched in both directions rather than being encrypted.
            Assert.Equal("", PasswordCrypt.Crypt(""));
            Assert.Equal("", PasswordCrypt.Decrypt(""));
            // EncryptString gives the same output for the same input on every call and different
            // output for different inputs; the opt-out lookup sends a callsign encrypted this way.
            Assert.Equal(PasswordCrypt.EncryptString("DL1TEST"), PasswordCrypt.EncryptString("DL1TEST"));
            Assert.NotEqual(PasswordCrypt.EncryptString("DL1TEST"), PasswordCrypt.EncryptString("W1AW"));
        }

        [Fact]
        public void QrzLoginGivesAKeyOnlyForAGoodAccount()
        {
            var session = new QrzSession(StandIns.QrzUser, StandIns.QrzPassword);
            // Login must run before IsOnline or the session key mean anything, and GetLoginSession
            // returns a non-empty key only after a successful login.
            session.Login();
            Assert.True(session.IsOnline);
            Assert.NotEqual("", session.GetLoginSession());

            var bad = new QrzSession(StandIns.QrzUser, "wrong");
            bad.Login();
            Assert.False(bad.IsOnline);
            // Without a key, address lookups return the Noaf constant instead of an address.
            Assert.Equal(QrzSession.Noaf, bad.GetQrzEmail("W1AW"));

            // characters that the query string itself uses still reach the service as typed
            Assert.True(new QrzSession().DoLogin("DL2AMP", "a&b;c+d"));
        }

        [Fact]
        public void QrzLookupsFillRecordsAndMarkWhatIsNotFound()
        {
            var session = new QrzSession(StandIns.QrzUser, StandIns.QrzPassword);
            // GetRecord takes the key explicitly, here the XmlSession that Login obtained above.
            session.Login();

            QrzRecord record = session.GetRecord(session.XmlSession, "W1AW");
            Assert.True(record.Success);
            Assert.Equal("Hiram", record.fName);
            // The last argument makes xUnit compare the longitude to 4 decimal places.
            Assert.Equal(-72.7272, record.lonDbl, 4);
            Assert.False(session.GetRecord(session.XmlSession, "ZZ9ZZZ").Success);
            // a station without a position is a limited answer
            Assert.False(session.GetRecord(session.XmlSession, "JA1NOL").Success);

            // prefix and suffix go, and the address is cut at 31 characters
            Assert.Equal("anna.becker.hamburg.station@exa", session.GetQrzEmail("EA8/DL1ABC/P"));
            // An unknown call gives Noaf for the address and the text unknown for the name.
            Assert.Equal(QrzSession.Noaf, session.GetQrzEmail("ZZ9ZZZ"));
            Assert.Equal("Grace", session.GetQrzFullname("G4XYZ"));
            Assert.Equal("unknown", session.GetQrzFullname("ZZ9ZZZ"));
            // QSL info comes back as found for G4XYZ, and as an empty string, not a marker, for a
            // record that has none.
            Assert.Equal("M0QSL", session.GetQrzQSLInfo("G4XYZ"));
            Assert.Equal("", session.GetQrzQSLInfo("W1AW"));
        }

        [Fact]
        public void QrzCqLoginAndEmail()
        {
            // The second lookup client follows the same order: construct it with credentials, call
            // Login, then query.
            var cq = new QrzCQCommunications(StandIns.QrzUser, StandIns.QrzPassword);
            cq.Login();
            Assert.True(cq.IsOnline);
            Assert.Equal("g4xyz@example.org", cq.GetQrzCqEmail("G4XYZ"));
            // Its not-found text is the literal No Address Found, the same marker the logbook
            // tests expect in address columns.
            Assert.Equal("No Address Found", cq.GetQrzCqEmail("ZZ9ZZZ"));

            var bad = new QrzCQCommunications(StandIns.QrzUser, "wrong");
            bad.Login();
            Assert.False(bad.IsOnline);
            // DoLogin uses the credentials passed to it, so it succeeds here even though this
            // object's own Login with the wrong password left it offline.
            Assert.True(bad.DoLogin("DL2AMP", "a&b;c+d"));
        }
    }
}
