/*
 * Declares sending one email; textMessage is optional and defaults to null.
 */
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IEmailSender
    {
        Task SendEmailAsync(string toEmail, string subject, string htmlMessage, string textMessage = null);
    }
}
