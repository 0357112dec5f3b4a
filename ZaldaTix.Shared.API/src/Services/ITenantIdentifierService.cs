/*
 * Declares tenant identifier reads: all identifiers of a location as a list, a single one for a
 * location, and one by its own id.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface ITenantIdentifierService
    {
        Task<IList<TenantIdentifierContract>> GetAllTenantIdentifiersOfLocation(Guid locationID);

        Task<TenantIdentifierContract> GetTenantIdentifierOfLocation(Guid locationID);

        Task<TenantIdentifierContract> GetTenantIdentifier(Guid tenantIdentifirerID);
    }
}
