using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// Identifies the tenant of a request by the key it carries in the client key header, which
    /// must belong to an active registered Client.
    /// </summary>
    public class RequestIdentifierService : IRequestIdentifierService
    {
        private readonly DefaultDbContext _dbContext;
        private readonly ApiContext _apiContext;
        private readonly ITenantIdentifierService _tenantIdentifierService;

        public RequestIdentifierService(DefaultDbContext dbContext, ApiContext apiContext, ITenantIdentifierService tenantIdentifierService)
        {
            _dbContext = dbContext;
            _apiContext = apiContext;
            _tenantIdentifierService = tenantIdentifierService;
        }

        /// <summary>
        /// The client's own tenant; a client registered without one (as RegisterNewClient does)
        /// stands for the location the request's token was issued for.
        /// </summary>
        public async Task<TenantIdentifierContract> GetTenantIdentifierWithServerKey()
        {
            var key = _apiContext.GetCurrentClientKey()?.Trim();
            var client = key == null ? null : await _dbContext.Clients.AsNoTracking()
                .FirstOrDefaultAsync(c => c.TokenKey == key && c.IsActive);
            if (client == null)
            {
                throw new UnauthorizedException("Invalid server key.");
            }
            var tenantIdentifierId = client.TenantIdentifierID ?? _apiContext.GetLocationTenantId();
            if (tenantIdentifierId == null)
            {
                throw new NotFoundException("No tenant identifier for this server key.");
            }
            return await _tenantIdentifierService.GetTenantIdentifier(tenantIdentifierId.Value);
        }
    }
}
