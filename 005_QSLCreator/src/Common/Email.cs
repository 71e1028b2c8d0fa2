/*
 * Sends one QSL card by e-mail. SendEmail skips records whose QSO year is 1899. Otherwise
 * CreateTestMimeMessage renders the card image through eQSLImage, fills subject and body by
 * replacing tags in the configured templates, and sets sender and recipients. The result becomes a
 * MimeMessage that SMTPMailKit sends with the configured SMTP settings. The configuration is
 * loaded once in the constructor and shared by every method. createMailAttachment offers the same
 * image as a System.Net.Mail attachment, and DelayIfNeeded lets a calling loop pause after a set
 * number of mails.
 */
using System;
using System.Collections.Generic;
using LORVIMEX.Common.Hamradio;
using System.Net.Mail;
using System.Reflection;
using log4net;
using QslCreator.Configuration;
using System.Threading;
using System.Globalization;
using QSLCreator.Graphics;
using LORVIMEX.Adif.HamRadio;
using LORVIMEX.eMail.Hamradio;
using MimeKit;

namespace QSLCreator.Common
{
    public class Email
    {
        private readonly ConfigQslCreator _config;
        private readonly SMTPMailKit mailkit=new SMTPMailKit();

        public Email()
        {
            _config=ConfigFunctions.GetConfig(true);
        }

        /// <summary>
        /// Returns true only when a message was built and SentEmail reported success; a bad QSO
        /// date, a failed build or a failed send all give false. A non-numeric SMTPMailPort makes
        /// int.Parse throw out of this method.
        /// </summary>
        public bool SendEmail(QslCardObject msgObj)
        {
          if (_config.DebugMode)
            log.Info(MethodBase.GetCurrentMethod().Name);

          bool EmailSendOK=false;
          // A QSO whose year is 1899 is taken as a date that failed conversion: it is logged, and
          // no image or message is built.
          int DEFAULT_YEAR=1899;

        if (msgObj.DateQso.Year!=DEFAULT_YEAR)
        {
          MimeMessage message = CreateTestMimeMessage(msgObj);

          if (message != null)
          {
            EmailSendOK = mailkit.SentEmail(message, _config.SMTPMailHost, int.Parse(_config.SMTPMailPort), _config.SMTPUser, _config.SMTPPw, _config.SMTPSSL, _config.SMTPSystem, _config.IgnoreSSLCertificateMismatch);
          }
          else
          {
            log.Info("Message could not be created, check log and settings");
          }
          message = null;
        }
        else
        {
          log.Error("Wrong Coversion Date found, skip this record till next time for " + msgObj.CallSignTo);
        }
          return EmailSendOK;
        }

        /// <summary>
        /// Builds the outgoing message in this order: card image, subject, body, recipients. Any
        /// exception, such as a malformed address passed to MailAddress, is logged and null is
        /// returned, which SendEmail checks before sending.
        /// </summary>
        private MimeMessage CreateTestMimeMessage(QslCardObject msgObj)
        {
            if (_config.DebugMode)
                log.Info(MethodBase.GetCurrentMethod().Name);

            MimeMessage message = null;

            try
            {
                List<string> fs = new List<string>();
                fs.Add(getMailAttachment(msgObj));

                eMailObject eMsg = new eMailObject
                {
                    MailFrom = new System.Net.Mail.MailAddress(_config.SMTPEmailFrom),
                    Subject = CreateEmailSubject(msgObj),
                    Body = CreateEmailBody(msgObj),
                    MailAttachmentsPaths = fs
                };
                // With DebugEmails on, the mail goes to the configured From address instead of the
                // contacted station.
                string mailtoaddress = _config.DebugEmails ? _config.SMTPEmailFrom : msgObj.EmailAddressTo;

                eMsg.MailTo = new List<MailAddress>() { new MailAddress(mailtoaddress) };

                if (_config.SendBcc)
                {
                    // SMTPEmailBCC is read only here; if it is not a valid address, MailAddress
                    // throws and the whole message comes back null.
                    eMsg.MailBCC = new List<MailAddress>() { new MailAddress(_config.SMTPEmailBCC) };
                }

                message = mailkit.MailMSG(eMsg);
            }
            catch (Exception ex)
            {
                log.Error("Exception in createMailAttachment");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }
            return message;
        }


        private string CreateEmailBody(QslCardObject msgObj)
        {
          if (_config.DebugMode)
            log.Info(MethodBase.GetCurrentMethod().Name);
          string st = replaceFieldTags(_config.MailBodyTemplate,msgObj);
          return st;
        }

        private string CreateEmailSubject(QslCardObject msgObj)
        {
          if (_config.DebugMode)
            log.Info(MethodBase.GetCurrentMethod().Name);

          return replaceFieldTags(_config.MailSubjectTemplate, msgObj);
        }

        /// <summary>
        /// Each known tag is replaced at every occurrence; tags not in the text are skipped, and
        /// unknown tags stay as written. The same method fills both subject and body.
        /// </summary>
        private string replaceFieldTags(string txt, QslCardObject msgObj)
        {
          if (_config.DebugMode)
            log.Info(MethodBase.GetCurrentMethod().Name);

            if (txt.Contains("<OM>"))
            {
                txt = txt.Replace("<OM>", msgObj.CallSignTo);
            }

            if (txt.Contains("<MYCALL>"))
            {
                txt = txt.Replace("<MYCALL>", msgObj.CallSignFrom);
            }

            if (txt.Contains("<MODE>"))
            {
                if (msgObj.SubMode == null)
                {
                    // Normalises SubMode on the caller's object itself, so later readers of msgObj
                    // see an empty string instead of null.
                    msgObj.SubMode = "";
                }

                // Example: Mode MFSK, SubMode FT4 and QslCardDisplaySubMode on give MFSK/FT4; with
                // the switch off or an empty SubMode only MFSK is written.
                if (_config.QslCardDisplaySubMode & !msgObj.SubMode.Equals(""))
                {
                    txt = txt.Replace("<MODE>", msgObj.Mode + "/" + msgObj.SubMode);
                }
                else
                {
                    txt = txt.Replace("<MODE>", msgObj.Mode);
                }
            }

            if (txt.Contains("<FREQ>"))
            {
                if (!msgObj.Prop_mode.Equals("SAT"))
                {
                    // Prop_mode must be non-null here. The format keeps three decimals and drops a
                    // leading zero: 7.0 gives 7.000 MHz, and 0.5 gives .500 MHz.
                    txt = txt.Replace("<FREQ>", msgObj.Freq.ToString("####.000",
                                                                     CultureInfo.InvariantCulture) + " MHz");
                }
                else
                {
                    if (msgObj.Sat_Name.Equals("QO-100"))
                    {
                        txt = txt.Replace("<FREQ>", "2.4GHz/10GHz");
                    }
                    else
                    {
                        txt = txt.Replace("<FREQ>", "-");
                    }
                }
            }

            if (txt.Contains("<PROPMODE>"))
            {
                if (!msgObj.Prop_mode.Equals(""))
                {
                    // Example: Prop_mode SAT with Sat_Name QO-100 gives SAT:QO-100; SAT without a
                    // name gives SAT; an empty Prop_mode gives a dash.
                    if (msgObj.Prop_mode.Equals("SAT") && !msgObj.Sat_Name.Equals(""))
                    {
                        txt = txt.Replace("<PROPMODE>", msgObj.Prop_mode + ":" + msgObj.Sat_Name);
                    }
                    else
                    {
                        txt = txt.Replace("<PROPMODE>", msgObj.Prop_mode);
                    }
                }
                else
                {
                    txt = txt.Replace("<PROPMODE>", "-");
                }
            }

            if (txt.Contains("<RPTS>"))
            {
                txt = txt.Replace("<RPTS>", msgObj.SendReport);
            }

            if (txt.Contains("<RPTR>"))
            {
                txt = txt.Replace("<RPTR>", msgObj.ReceiveReport);
            }

            if (txt.Contains("<OPTOUT>"))
            {
                txt = txt.Replace("<OPTOUT>", OptOut.getEmailLink(msgObj.CallSignTo));
            }

            if (txt.Contains("<BAND>"))
            {
                txt = txt.Replace("<BAND>", msgObj.Band);
            }

            // The closing bracket keeps <BAND> from matching inside <BANDRX>, so the order of
            // these two replacements does not matter.
            if (txt.Contains("<BANDRX>"))
            {
                txt = txt.Replace("<BANDRX>", "RX:" + msgObj.Band_rx);
            }

            if (txt.Contains("<DATETIME>"))
            {
                // English month abbreviations are used whatever the thread culture; the time is
                // printed as stored and labelled UTC without any conversion.
                txt = txt.Replace("<DATETIME>", msgObj.DateQso.ToString("dd MMM yyyy HH:mm", CultureInfo.GetCultureInfo("en")) + " UTC");
            }


            return txt;
        }

        /// <summary>
        /// Returns the path of the JPEG made by eQSLImage. It is an empty string when Create_eQSL
        /// fails inside its drawing block, and null when an exception escapes that method.
        /// </summary>
        public string getMailAttachment(QslCardObject msgObj)
        {
          if (_config.DebugMode)
            log.Info(MethodBase.GetCurrentMethod().Name);

            string fs = null;
            try
            {
                eQSLImage QSLImageClass = new eQSLImage();
                fs = QSLImageClass.Create_eQSL(msgObj);
            }
            catch (Exception ex)
            {
                log.Error("Exception in createMailAttachment");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }
            return fs;
        }

        /// <summary>
        /// Returns an attachment only for a valid QSO date and a non-empty image path, otherwise
        /// null. A null path makes Equals throw, which the catch logs, so that case also yields
        /// null.
        /// </summary>
        public Attachment createMailAttachment(QslCardObject msgObj)
        {
          if (_config.DebugMode)
            log.Info(MethodBase.GetCurrentMethod().Name);

            Attachment fs = null;
            int DEFAULT_YEAR=1899;

            if (msgObj.DateQso.Year!=DEFAULT_YEAR)
            {
            try
                {
                    string st = getMailAttachment(msgObj);

                    if (!st.Equals(""))
                    {
                        fs = new Attachment(st);
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Exception in createMailAttachment");
                    log.Error(ex.Message);
                    log.Error(ex.StackTrace);
                }
            }
            else
            {
            log.Error("Wrong Coversion Date found, skip this record till next time for " + msgObj.CallSignTo);
            }
            return fs;
        }

        /// <summary>
        /// The caller keeps the counter and must store the returned value. Example with throttling
        /// on, every 50 mails and 30 seconds: passing 50 blocks the thread 30 s and returns 0,
        /// while passing 49 returns 49 at once.
        /// </summary>
        public int DelayIfNeeded(int CounterOfEmailsProcessed)
        {
          if (_config.DebugMode)
            log.Info(MethodBase.GetCurrentMethod().Name);

            if (_config.SMTPThrottle)
            {
                //Due to providor email throttling wait some time
                if (CounterOfEmailsProcessed >= _config.SMTPThrottleWaitTimeEveryXEmails)
                {
                    Thread.Sleep(_config.SMTPThrottleWaitTimeInSec * 1000);//The throttle
                    CounterOfEmailsProcessed = 0;
                }
            }

            return CounterOfEmailsProcessed;
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
