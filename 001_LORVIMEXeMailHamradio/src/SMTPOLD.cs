/*
 * Declares an empty class in the Hamradio mail namespace, with no members.
 */
using System.Net.Mail;

namespace LORVIMEX.eMail.Hamradio
{
    public class SMTPOLD
    {
    }
}
