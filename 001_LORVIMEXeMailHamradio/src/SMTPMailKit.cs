/*
 * Turns an eMailObject into a MimeKit message and sends it over SMTP with MailKit, or only checks
 * that a server accepts a login. MailMSG builds the message, which is then passed to SentEmail
 * along with host, port, credentials and a provider name from SMTPSystemType. Each send or check
 * opens its own connection, authenticates and disconnects, so no connection is kept between calls.
 * Errors are never thrown to the caller: they are logged through the shared log4net logger, and
 * the methods return false, or, for MailMSG, whatever message exists at that point.
 */
using log4net;
using log4net.Config;
using MailKit;
using MailKit.Net.Smtp;
using MimeKit;
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace LORVIMEX.eMail.Hamradio
{
    public class SMTPMailKit
    {
        /// <summary>
        /// One logger, named after this class, shared by every instance.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public MimeMessage MailMSG(eMailObject eMailobj)
        {
            MimeMessage message = null;
            try
            {
                // Exactly one of the two bodies is set, chosen by IsBodyHtml. For example,
                // IsBodyHtml false gives a plain text part and no HTML part.
                BodyBuilder bodyBuilder = new BodyBuilder
                {
                    TextBody = eMailobj.IsBodyHtml ? null : eMailobj.Body,
                    HtmlBody = eMailobj.IsBodyHtml ? eMailobj.Body : null
                };
                if (eMailobj.MailAttachmentsPaths != null)
                {
                    foreach (string attachmentPath in eMailobj.MailAttachmentsPaths)
                    {
                        // Paths that do not exist on disk are skipped without any log entry.
                        if (System.IO.File.Exists(attachmentPath))
                        {
                            bodyBuilder.Attachments.Add(attachmentPath);
                        }
                    }
                }
                // An exception thrown before this point makes the method return null. Once the
                // message exists, a later failure returns it partly filled.
                message = new MimeMessage()
                {
                    Subject = eMailobj.Subject,
                    Body = bodyBuilder.ToMessageBody()
                };
                // Only the address is copied, so any display name is dropped. A null MailFrom
                // throws, and the message is returned without a sender.
                message.From.Add(MailboxAddress.Parse(eMailobj.MailFrom.Address));
                // Null recipient lists are skipped, and empty ones add nothing.
                if (eMailobj.MailTo != null)
                {
                    foreach (System.Net.Mail.MailAddress MailTo in eMailobj.MailTo)
                    {
                        message.To.Add(MailboxAddress.Parse(MailTo.Address));
                    }
                }
                if (eMailobj.MailCC != null)
                {
                    foreach (System.Net.Mail.MailAddress MailCC in eMailobj.MailCC)
                    {
                        message.Cc.Add(MailboxAddress.Parse(MailCC.Address));
                    }
                }
                if (eMailobj.MailBCC != null)
                {
                    foreach (System.Net.Mail.MailAddress MailBCC in eMailobj.MailBCC)
                    {
                        message.Bcc.Add(MailboxAddress.Parse(MailBCC.Address));
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("mailMSG");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }
            return message;
        }

        /// <summary>
        /// Returns true only after connecting, authenticating, sending and disconnecting have all
        /// succeeded.
        /// </summary>
        public bool SentEmail(MimeMessage mailMSG, string Host, int Port, string username, string pw, bool SSL, string smtpType, bool IgnoreSSLCertificateMismatch)
        {
            bool SentSuccessful = false;

            try
            {
                using (SmtpClient emailClient = new SmtpClient())
                {
                    if (IgnoreSSLCertificateMismatch)
                    {
                        emailClient.ServerCertificateValidationCallback = (s, c, h, e) => CertificateValidationCallback(s, c, h, e);
                    }
                    // The provider name is compared exactly, so "gmail" in lower case falls to the
                    // default branch. The three named providers always use StartTls, whatever the
                    // SSL flag says.
                    switch (smtpType)
                    {
                        case SMTPSystemType.GMAIL: emailClient.Connect(Host, Port, MailKit.Security.SecureSocketOptions.StartTls);
                            break;
                        case SMTPSystemType.Yahoo: emailClient.Connect(Host, Port, MailKit.Security.SecureSocketOptions.StartTls);
                            break;
                        case SMTPSystemType.Office365: emailClient.Connect(Host, Port, MailKit.Security.SecureSocketOptions.StartTls);
                            break;
                        default: if (SSL)
                            {
                                // Auto leaves the choice of TLS mode to MailKit.
                                emailClient.Connect(Host, Port, MailKit.Security.SecureSocketOptions.Auto);
                            }
                            else
                            {
                                // With SSL false, the connection is made without encryption.
                                emailClient.Connect(Host, Port, MailKit.Security.SecureSocketOptions.None);
                            }
                            break;
                    }
                    // Authentication is always attempted before sending. A rejected login throws,
                    // so nothing is sent and false is returned.
                    emailClient.Authenticate(username, pw);
                    emailClient.Send(mailMSG);
                    emailClient.Disconnect(true);
                    emailClient.Dispose();
                    SentSuccessful = true;
                }
            }
            catch (Exception ex)
            {
                log.Error("SentEmail");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }

            return SentSuccessful;
        }

        bool CertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // If the server certificate is valid, accept it.
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }
            else
            {
                log.Error("CertificateValidationCallback");
                log.Error(sslPolicyErrors.ToString());
                return true;
            }
        }

        /// <summary>
        /// Runs the same connect, authenticate and disconnect steps as SentEmail, but without
        /// sending and without a certificate callback. Returns true only if the login succeeds.
        /// </summary>
        public bool CheckAccess(string Host, int Port, string username, string pw, bool SSL, string smtpType)
        {
            bool CheckSuccessful = false;

            try
            {
                using (SmtpClient emailClient = new SmtpClient())
                {
                    switch (smtpType)
                    {
                        case SMTPSystemType.GMAIL: emailClient.Connect(Host, Port, MailKit.Security.SecureSocketOptions.StartTls);
                            break;
                        case SMTPSystemType.Yahoo: emailClient.Connect(Host, Port, MailKit.Security.SecureSocketOptions.StartTls);
                            break;
                        // Here Office365 uses Auto instead of the StartTls used in SentEmail, so a
                        // check can succeed over a different connection mode than a send.
                        case SMTPSystemType.Office365: emailClient.Connect(Host, Port, MailKit.Security.SecureSocketOptions.Auto);
                            break;
                        default: if (SSL)
                            {
                                emailClient.Connect(Host, Port, MailKit.Security.SecureSocketOptions.Auto);
                            }
                            else
                            {
                                emailClient.Connect(Host, Port, MailKit.Security.SecureSocketOptions.None);
                            }
                            break;
                    }

                    emailClient.Authenticate(username, pw);
                    emailClient.Disconnect(true);
                    emailClient.Dispose();
                    CheckSuccessful = true;
                }
            }
            catch (Exception ex)
            {
                log.Error("CheckAccess");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }

            return CheckSuccessful;
        }

    }

    /// <summary>
    /// Provider names that the smtpType argument is compared against. GenSMTP has no case of its
    /// own and goes to the SSL-flag branch.
    /// </summary>
    public static class SMTPSystemType
    {
        public const string GenSMTP = "GenSMTP";
        public const string GMAIL = "GMAIL";
        public const string Yahoo = "Yahoo";
        public const string Office365 = "Office365";
    }
}
