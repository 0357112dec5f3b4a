using System;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using ZaldaTix.Shared.Data.DataContexts;

namespace ZaldaTix.Shared.API
{
    /// <summary>
    /// What the current request says about its caller: the tenants from the claims of the token
    /// AuthService issued, and the device from the client key header. Outside a request every
    /// value is null.
    /// </summary>
    public class ApiContext
    {
        /// <summary>
        /// Header in which a device sends the Client.TokenKey that IClientService.RegisterNewClient
        /// gave it.
        /// </summary>
        public const string ClientKeyHeader = "X-Client-Key";

        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly DefaultDbContext _dbContext;
        private readonly EnvironmentOptions _environmentOptions;
        private readonly Lazy<Guid?> _companyTenantId;

        public ApiContext(IHttpContextAccessor httpContextAccessor, DefaultDbContext dbContext, IOptions<EnvironmentOptions> environmentOptions)
        {
            _httpContextAccessor = httpContextAccessor;
            _dbContext = dbContext;
            _environmentOptions = environmentOptions.Value;
            _companyTenantId = new Lazy<Guid?>(ReadCompanyTenantId);
        }

        public bool IsCloudApi => _environmentOptions.Target == EnvironmentOptions.EnvironmentTarget.CLOUD;

        public Guid? GetLocationTenantId()
        {
            return GetClaimGuid("IssueViaLocationTenantIdentifierID");
        }

        public Guid? GetCompanyTenantId()
        {
            return _companyTenantId.Value;
        }

        public string GetCurrentClientKey()
        {
            return _httpContextAccessor.HttpContext?.Request.Headers[ClientKeyHeader].FirstOrDefault();
        }

        /// <summary>
        /// The token carries the company id; its tenant identifier is the one with no location.
        /// Read once per request, since UserService asks for it per permission.
        /// </summary>
        private Guid? ReadCompanyTenantId()
        {
            var companyId = GetClaimGuid("CompanyID");
            if (companyId == null)
            {
                return null;
            }
            return _dbContext.TenantIdentifiers
                .Where(t => t.CompanyID == companyId && t.LocationID == null)
                .Select(t => (Guid?)t.TenantIdentifierID)
                .FirstOrDefault();
        }

        private Guid? GetClaimGuid(string claimType)
        {
            var value = _httpContextAccessor.HttpContext?.User.FindFirst(claimType)?.Value;
            return Guid.TryParse(value, out var id) ? id : (Guid?)null;
        }
    }
}
