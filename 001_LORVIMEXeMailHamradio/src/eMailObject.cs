/*
 * Carries sender, recipients, subject, body and attachment paths for MailMSG, which turns them
 * into a MIME message. Null recipient lists and missing attachment files are skipped there.
 */
using System.Collections.Generic;
using System.Net.Mail;

namespace LORVIMEX.eMail.Hamradio
{
    public class eMailObject
    {
        public MailAddress MailFrom { get; set; }
        public List<MailAddress> MailTo { get; set; }
        public List<MailAddress> MailCC { get; set; }
        public List<MailAddress> MailBCC { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        /// <summary>
        /// Picks whether MailMSG sends Body as HTML or as plain text.
        /// </summary>
        public bool IsBodyHtml { get; set; }
        public List<Attachment> MailAttachments { get; set; }
        public List<string> MailAttachmentsPaths { get; set; }
    }
}
