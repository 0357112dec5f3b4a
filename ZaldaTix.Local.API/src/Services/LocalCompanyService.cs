/*
 * Creates a company locally. The contract is mapped to a Company, stored through the
 * DataRepositoryBase helper, and then recorded as a tenant through a new TenantIdentifier that
 * holds the company's ID.
 */
using ZaldaTix.Shared.Data.Models;
using System;
using MapperExtensions = ZaldaTix.Shared.Contract.MapperExtensions;
using ZaldaTix.Shared.Contract.Models;
using System.Threading.Tasks;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Local.API.Services;
using ZaldaTix.Shared.API.Services;

namespace ZaldaTix.Local.API.Services
{
    public class LocalCompanyService : DataRepositoryBase<Company>, ILocalCompanyService
    {
        private readonly DefaultDbContext _dbContext;
        /// <summary>
        /// The base class is given the DbSet selector and the key getter and setter that its create
        /// helper uses.
        /// </summary>
        public LocalCompanyService(DefaultDbContext dbContext) : base(dbContext,  e => e.Companies, e => e.CompanyID, (e, id) => e.CompanyID = id)
        {
            _dbContext = dbContext;
        }
        public async Task<CompanyContract> Create(CompanyContract contract)
        {
            var newCompany = MapperExtensions.MapToModel<Company>(contract);
            await CreateEntityAsync(newCompany);
            // create new tenant identifier because it also tenant
            var newTenantIdentifier = new TenantIdentifier { CompanyID = newCompany.CompanyID };
            _dbContext.TenantIdentifiers.Add(newTenantIdentifier);
            // The save runs synchronously on the same context the base class received, so it
            // writes only the tenant identifier, which is the one change still pending.
            _dbContext.SaveChanges();
            return MapperExtensions.MapToContract<CompanyContract>(newCompany);
        }
    }
}
