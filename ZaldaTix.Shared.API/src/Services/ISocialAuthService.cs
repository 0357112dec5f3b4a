/*
 * Declares verifying Facebook and Google tokens, each returning a SocialUser asynchronously.
 */
using ZaldaTix.Shared.Contract.Models;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface ISocialAuthService
    {
        Task<SocialUser> VerifyFacebookTokenAsync(string token);
        Task<SocialUser> VerifyGoogleTokenAsync(string token);
    }
}
