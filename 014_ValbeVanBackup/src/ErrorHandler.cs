/*
 * Records an exception as a one-entry XML error log in the log folder, then mails that same XML to
 * the error-log address. Both logging overloads build the document the same way: the one taking a
 * backup type also records the stack trace and uses the type's name as the action, while the other
 * labels the action as an FTP transfer. Mail failures are swallowed, so a failed send does not
 * reach the caller.
 */
using ValbeVan.Common.Enums;
using System;
using System.Net;
using System.Net.Mail;
using System.Xml.Linq;

namespace ValbeVan.Backup
{
    public static class ErrorHandler
    {
        public static void AddToErrorLog(Exception ex, BackupType type)
        {
            // The name carries UTC time only to the minute, so a second error within the same
            // minute overwrites the earlier file.
            string fileName = Helpers.LogFolder + string.Format("ErrorLog-{0:yyyyMMddHHmm}", DateTime.UtcNow) + ".xml";

            XElement root = new XElement("ErrorLog");

            XElement errorLine = new XElement("ErrorLine",
                new XAttribute("ExceptionMessage", ex.Message),
                new XAttribute("InnerException", (ex.InnerException != null) ? ex.InnerException.Message : string.Empty),
                new XAttribute("StackTrace", ex.StackTrace),
                new XAttribute("Action", type.ToString()));

            root.Add(errorLine);
            root.Save(fileName);

            // The file is saved before mailing, so it exists even if the send fails.
            SendEmail(root);
        }

        public static void AddToErrorLog(Exception ex)
        {
            string fileName = Helpers.LogFolder + string.Format("ErrorLog-{0:yyyyMMddHHmm}", DateTime.UtcNow) + ".xml";

            XElement root = new XElement("ErrorLog");

            // Unlike the other overload, no stack trace is recorded here.
            XElement errorLine = new XElement("ErrorLine",
                new XAttribute("ExceptionMessage", ex.Message),
                new XAttribute("InnerException", (ex.InnerException != null) ? ex.InnerException.Message : string.Empty),
                new XAttribute("Action", "FTP Transfer"));

            root.Add(errorLine);
            root.Save(fileName);

            SendEmail(root);
        }

        private static void SendEmail(XElement contents)
        {
            // Any exception from building or sending the message is caught and discarded.
            try
            {
                MailMessage message = new MailMessage()
                {
                    Subject = "Database Backup Error",
                    From = new MailAddress(Helpers.EmailSettings.SenderEmail, Helpers.EmailSettings.SenderName),
                    Body = contents.ToString()
                };

                message.To.Add(new MailAddress(Helpers.ErrorLogEmail));

                SmtpClient client = new SmtpClient(Helpers.EmailSettings.Host)
                {
                    Credentials = new NetworkCredential(Helpers.EmailSettings.Username, Helpers.EmailSettings.Password)
                };

                client.Send(message);
            }
            catch { }
        }
    }
}
