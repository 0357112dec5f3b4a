/*
 * Reads and updates company records through a repository base bound to the Companies set and
 * CompanyID key. Update maps contract values onto the stored company, keeps its stored address
 * key, passes any supplied address to the address service, then saves the company.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public class CompanyService : DataRepositoryBase<Company>, ICompanyService
    {
        private readonly DefaultDbContext _dbContext;
        private readonly IAddressService _addressService;

        public CompanyService(DefaultDbContext dbContext, IAddressService addressService)
            : base(dbContext, e => e.Companies, e => e.CompanyID, (e, id) => e.CompanyID = id)
        {
            _dbContext = dbContext;
            _addressService = addressService;
        }

        public async Task Update(Guid id, CompanyContract contract)
        {
            var existingData = await _dbContext.Companies
                .FirstOrDefaultAsync(i => i.CompanyID == id);

            if (existingData == null)
                return;

            // Pins the contract to the stored address key before mapping, so the value the caller
            // sent is replaced.
            contract.AddressID = existingData.AddressID;

            contract.MapToModel(existingData);

            // The address navigation is cleared before the company is saved; address changes go
            // only through the address service.
            existingData.Address = null;

            // A supplied address is updated under the stored address key, not the one it was sent with.
            if (contract.Address != null)
            {
                // A company with no stored address key sends Guid.Empty.
                contract.Address.AddressID = existingData.AddressID ?? Guid.Empty;
                await _addressService.UpdateAddressAsync(contract.Address);
            }

            if (existingData != null)
                await UpdateEntityAsync(existingData);
        }

        public async Task<CompanyContract> GetCurrentCompany()
        {
            // Returns the first company projected to a contract, or null when there is none. No
            // ordering is applied.
            return await _dbContext.Companies.SelectTo<CompanyContract>().FirstOrDefaultAsync();
        }
    }
}
