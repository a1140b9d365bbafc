/*
 * Sends a message over SMTP using the sender address, server and port read from configuration, and
 * reports the outcome as a boolean instead of throwing.
 */
using System;
using System.Net.Mail;
using Microsoft.Extensions.Configuration;

namespace OtpConsoleApp.Services
{
    public class EmailService
    {
        private readonly IConfiguration _config;

        public EmailService(IConfiguration config)
        {
            _config = config;
        }

        /// <summary>
        /// Any failure is caught, printed and returned as false, including a missing or non-numeric
        /// SmtpPort, a malformed address or a refused connection.
        /// </summary>
        public bool SendEmail(string receiverEmail, string subject, string otpMessage)
        {
            try
            {
                using var mail = new MailMessage();
                mail.To.Add(receiverEmail);
                mail.From = new MailAddress(_config["SenderEmail"]);
                mail.Subject = subject;
                mail.Body = otpMessage;
                mail.IsBodyHtml = true;

                using var smtp = new SmtpClient(_config["SmtpServer"], int.Parse(_config["SmtpPort"]!));
                smtp.Send(mail);
                Console.WriteLine("Email sent successfully!");
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error sending Email: " + ex.Message);
                return false;
            }
        }
    }
}
