/*
 * Reads tenant identifiers for locations and companies and maps them to TenantIdentifierContract.
 * Generic data access comes from DataRepositoryBase, which the constructor configures with the
 * TenantIdentifiers set and the key accessors. The methods shown query the context directly and
 * report a missing record by throwing NotFoundException, not by returning null.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;

namespace ZaldaTix.Shared.API.Services
{
    public class TenantIdentifierService :
        DataRepositoryBase<TenantIdentifier>,
        ITenantIdentifierService
    {
        
        #region Instance Variables and Constructors
        private readonly DefaultDbContext _dbContext;
        private readonly ILogService _logService;

        /// <summary>
        /// The base class receives the set selector, a getter and a setter for the
        /// TenantIdentifierID key.
        /// </summary>
        public TenantIdentifierService(DefaultDbContext dbContext, ILogService logService) : base
            (dbContext,
            e => e.TenantIdentifiers,
            e => e.TenantIdentifierID,
            (e, id) => e.TenantIdentifierID = id)
        {
            _dbContext = dbContext;
            _logService = logService;
        }
        #endregion
        
        /// <summary>
        /// Gets all tenant identifiers corresponding to a given location
        /// </summary>
        /// <param name="locationID">ID of the location</param>
        /// <returns>All tenant identifiers of that location</returns>
        public async Task<IList<TenantIdentifierContract>> GetAllTenantIdentifiersOfLocation(Guid locationID)
        {
            // SingleOrDefaultAsync throws if more than one location has this id; a missing
            // location falls through to the NotFoundException below.
            var location = await _dbContext.Locations.SingleOrDefaultAsync(c => c.LocationID == locationID);
            if (location != null)
            {
                // Returns identifiers bound to this location plus company-wide ones with no
                // LocationID for its company; e.g. for location L of company C, rows (L, C) and
                // (null, C) match, while (null, another company) does not.
                return await _dbContext.TenantIdentifiers.Where(c =>
                    c.LocationID == locationID ||
                    (c.CompanyID == location.CompanyID && c.LocationID == null))
                    .SelectTo<TenantIdentifier, TenantIdentifierContract>().ToListAsync();
            }

            throw new NotFoundException("The given locationID does not exist.");
        }

        /// <summary>
        /// Gets the tenant identifier corresponding to this location
        /// </summary>
        /// <param name="locationID">ID of the location</param>
        /// <returns>Tenant Identifier</returns>
        public async Task<TenantIdentifierContract> GetTenantIdentifierOfLocation(Guid locationID)
        {
            // Only rows bound directly to the location count, so company-wide identifiers are not
            // found here; with several matches, whichever the database returns first is used.
            var identifier = await _dbContext.TenantIdentifiers.FirstOrDefaultAsync(i => i.LocationID == locationID);
            if (identifier != null)
            {
                return identifier.MapToContract<TenantIdentifierContract>();
            }

            throw new NotFoundException("The given locationID does not exist.");
        }

        /// <summary>
        /// Gets the tenant identifier corresponding to this tenantIdentifierID
        /// </summary>
        /// <param name="tenantIdentifierID">ID of the tenant identifier</param>
        /// <returns>Tenant Identifier</returns>
        public async Task<TenantIdentifierContract> GetTenantIdentifier(Guid tenantIdentifierID)
        {
            // Lookup by primary key; a missing id throws instead of returning null.
            var identifier =
                await _dbContext.TenantIdentifiers.FirstOrDefaultAsync(i => i.TenantIdentifierID == tenantIdentifierID);
            if (identifier != null)
            {
                return identifier.MapToContract<TenantIdentifierContract>();
            }

            throw new NotFoundException("The given locationID does not exist.");
        }
    }
}
