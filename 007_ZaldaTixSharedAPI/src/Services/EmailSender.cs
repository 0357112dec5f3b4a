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
            using (var message = new MailMessage(_options.From, toEmail, subject, htmlMessage))
            using (var client = new SmtpClient(_options.Host, _options.Port))
            {
                message.IsBodyHtml = true;
                // The plain-text form travels as an alternative view beside the HTML body.
                if (textMessage != null)
                {
                    message.AlternateViews.Add(AlternateView.CreateAlternateViewFromString(textMessage, null, MediaTypeNames.Text.Plain));
                }
                client.EnableSsl = _options.EnableSsl;
                if (!string.IsNullOrEmpty(_options.UserName))
                {
                    client.Credentials = new NetworkCredential(_options.UserName, _options.Password);
                }
                await client.SendMailAsync(message);
            }
        }
    }
}
