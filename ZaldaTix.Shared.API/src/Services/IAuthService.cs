/*
 * Declares authentication: a synchronous lookup of an ApplicationUser from a PIN string, and an
 * async call that turns a user and a location id into an AuthModel.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IAuthService
    {
        Task<AuthModel> ValidateAndGenerateToken(ApplicationUser user, Guid locationID);

        ApplicationUser FindUserByPin(string pincode);
    }
}
