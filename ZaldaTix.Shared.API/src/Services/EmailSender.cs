/*
 * Builds one MailMessage per call and sends it over a new SmtpClient configured from
 * EmailSenderOptions. Both objects are disposed when sending ends. Without a text version the
 * message is a plain HTML body. With one, the text and HTML are sent as alternate views.
 */
using Microsoft.Extensions.Options;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// Sends mail through the SMTP server named in EmailSenderOptions.
    /// </summary>
    public class EmailSender : IEmailSender
    {
        private readonly EmailSenderOptions _options;

        public EmailSender(IOptions<EmailSenderOptions> options)
        {
            _options = options.Value;
        }

        public async Task SendEmailAsync(string toEmail, string subject, string htmlMessage, string textMessage = null)
        {
            using (var message = new MailMessage(_options.From, toEmail) { Subject = subject })
            using (var client = new SmtpClient(_options.Host, _options.Port))
            {
                // With no text version, the HTML string is the only body and is flagged as HTML.
                if (textMessage == null)
                {
                    message.Body = htmlMessage;
                    message.IsBodyHtml = true;
                }
                else
                {
                    // Plain text first and HTML last, so a client that shows HTML prefers it.
                    message.AlternateViews.Add(AlternateView.CreateAlternateViewFromString(textMessage, null, MediaTypeNames.Text.Plain));
                    message.AlternateViews.Add(AlternateView.CreateAlternateViewFromString(htmlMessage, null, MediaTypeNames.Text.Html));
                }
                client.EnableSsl = _options.EnableSsl;
                // Credentials are attached only when a user name is configured; otherwise the
                // client connects without them.
                if (!string.IsNullOrEmpty(_options.UserName))
                {
                    client.Credentials = new NetworkCredential(_options.UserName, _options.Password);
                }
                await client.SendMailAsync(message);
            }
        }
    }
}
