/*
 * Declares the setup-code lifecycle for a location: generating a code, validating a code string
 * into an AppSetupContract, and clearing a setup by its id.
 */
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace ZaldaTix.Shared.API.Services
{
    public interface ILocationSetupService
    {
        /// <summary>
        /// expire_duration_second is optional and defaults to 60.
        /// </summary>
        Task<LocationSetupsContract> GenerateSetupCode(Guid LocationID, int expire_duration_second = 60);
        Task<AppSetupContract> ValidateSetupCode(string Code);
        Task<bool> ClearCompleteSetupCode(Guid locationSetupID);
        Task<LocationSetupsContract> Get(Guid id);
        Task<List<LocationSetupsContract>> GetAll();
    }
}
