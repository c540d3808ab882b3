using System;
using System.Net.Mail;

namespace Cloud_Workspace_Client
{
    /// <summary>
    /// Sends mail through the SMTP server and sender named in the program's config file
    /// (system.net/mailSettings).
    /// </summary>
    public static class Email
    {
        public static bool Send(string to, string subject, string body, string attachment = null)
        {
            try
            {
                using (var message = new MailMessage())
                using (var client = new SmtpClient())
                {
                    message.To.Add(to);
                    message.Subject = subject;
                    message.Body = body;
                    if (attachment != null)
                        message.Attachments.Add(new Attachment(attachment));

                    client.Send(message);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Add(ex, "Cloud_Workspace_Client.Email.Send() - " + subject);
                return false;
            }
        }

        public static bool ValidateAddress(string address)
        {
            try
            {
                return new MailAddress(address.Trim()).Address == address.Trim();
            }
            catch
            {
                return false;
            }
        }
    }
}
