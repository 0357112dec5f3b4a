/*
 * Handles vendor records and their addresses through the EF Core context, covering single reads,
 * list and count queries through the base repository, creation, full updates and soft deletes.
 * Vendors are loaded together with their address links and addresses, and without change tracking,
 * so the write paths attach entities with Update or Add before saving. Updating reconciles the
 * stored address links against the contract's links. Matched links are updated, contract entries
 * with no match are added, and stored links left over are removed.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.API.Services.Interfaces;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Logging;
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;

namespace ZaldaTix.Shared.API.Services
{
    public class VendorService : DataRepositoryBase<Vendor>, IVendorService
    {
        private readonly DefaultDbContext _dbContext;
        private readonly ILogService _logService;

        /// <summary>
        /// Hands the base repository the vendor set, a key reader and a key setter, which the list
        /// and count methods go through.
        /// </summary>
        public VendorService(DefaultDbContext dbContext, ILogService logService)
            : base(dbContext, e => e.Vendors, e => e.VendorID, (e, id) => e.VendorID = id) 
        {
            _dbContext = dbContext;
            _logService = logService;
        }

        public async Task<VendorContract> GetVendor(Guid id)
        {
            // The query runs synchronously, and Task.FromResult only wraps the finished result.
            // The vendor is loaded without tracking and with its addresses included.
            return await Task.FromResult(_dbContext.Vendors.Include(a => a.VendorAddresses).ThenInclude(a => a.Address).AsNoTracking().Where(v => v.VendorID == id).FirstOrDefault().MapToContract<VendorContract>());
        }

        public async Task<IList<VendorContract>> GetVendorsAsync(DataRequest<Vendor> request)
        {
            return await GetEntitiesAsync<VendorContract>(request);
        }

        public async Task<int> GetVendorsCountAsync(DataRequest<Vendor> request)
        {
            return await GetEntitiesCountAsync(request);
        }

        public async Task UpdateVendorAsync(VendorContract contract)
        {
            // The vendor is loaded untracked, so the Update call below is what attaches it as
            // modified. When no vendor has the contract's id, nothing is changed and nothing is
            // saved.
            var existing = _dbContext.Vendors.Include(a => a.VendorAddresses).ThenInclude(a => a.Address).AsNoTracking().Where(v => v.VendorID == contract.VendorID).FirstOrDefault();
            if (existing != null)
            {
                // This copy of the stored links is taken before mapping. Matched links are taken
                // out of it, so whatever remains after the loop is the set to delete.
                var existingVendorAddresses = existing.VendorAddresses.ToList();
                contract.MapToModel(existing);
                // Cleared so that Update attaches only the vendor row and not its address graph,
                // which the loop handles one entry at a time.
                existing.VendorAddresses = null;
                _dbContext.Vendors.Update(existing);
                foreach (var addressContract in contract.VendorAddresses)
                {
                    var address = existingVendorAddresses.FirstOrDefault(a => a.VendorAddressID == addressContract.VendorAddressID);
                    // A contract link whose id matches no stored link gets a new Address and a new
                    // VendorAddress row pointing at it. For example, with stored links A and B and
                    // a contract holding A and a new C: A is updated, C is added and B is removed.
                    if (address == null) 
                    {
                        var model = new Address();
                        addressContract.Address.MapToModel(model);
                        _dbContext.Addresses.Add(model);
                        _dbContext.VendorAddresses.Add(new VendorAddress() { VendorID = existing.VendorID, AddressID = model.AddressID });
                    }
                    else
                    {
                        // The matched link is taken out of the leftovers so the delete pass below
                        // spares it.
                        existingVendorAddresses.Remove(address);
                        var model = address.Address;
                        addressContract.Address.MapToModel(model);
                        _dbContext.Addresses.Update(model);
                    }
                    
                }
                // Stored links missing from the contract are removed outright together with their
                // addresses. The delete methods in this class soft-delete instead.
                foreach (var address in existingVendorAddresses)
                {
                    _dbContext.Addresses.Remove(address.Address);
                    _dbContext.VendorAddresses.Remove(address);
                }
                // One save commits the vendor, address and link changes together.
                await _dbContext.SaveChangesAsync();
            }
        }

        public async Task CreateVendorAsync(VendorContract contract)
        {
            // Only a contract with an empty id is accepted, so any preset VendorID is rejected.
            if (contract.VendorID != Guid.Empty)
            {
                throw new InvalidActionException("Expect new Vendor without an existing identifier");
            }
            var vendor = new Vendor();
            contract.MapToModel(vendor);
            _dbContext.Vendors.Add(vendor);
            await _dbContext.SaveChangesAsync();
        }

        public async Task DeleteVendorAsync(Guid id)
        {
            // Soft-deletes the vendor and every linked address and link. The rows stay in the
            // table and are only marked as deleted.
            var vendor = _dbContext.Vendors.Include(a => a.VendorAddresses).ThenInclude(a => a.Address).AsNoTracking().Where(v => v.VendorID == id).FirstOrDefault();
            foreach (var vendorAddress in vendor.VendorAddresses)
            {
                vendorAddress.SoftDelete();
                vendorAddress.Address.SoftDelete();
                // The entities are untracked, so each Update call is what queues a soft-deleted
                // row for the save.
                _dbContext.VendorAddresses.Update(vendorAddress);
                _dbContext.Addresses.Update(vendorAddress.Address);
            }
            vendor.SoftDelete();
            _dbContext.Vendors.Update(vendor);
            await _dbContext.SaveChangesAsync();
        }  

        /// <summary>
        /// Saves after each id, so a failure partway keeps the vendors already deleted. Ids that
        /// match no vendor are skipped.
        /// </summary>
        public async Task DeleteMany(Guid[] ids)
        {
            foreach (var id in ids)
            {
                var vendor = _dbContext.Vendors.Include(a => a.VendorAddresses).ThenInclude(a => a.Address).AsNoTracking().Where(v => v.VendorID == id).FirstOrDefault();
                if (vendor == null) continue;
                foreach (var vendorAddress in vendor.VendorAddresses)
                {
                    vendorAddress.SoftDelete();
                    vendorAddress.Address.SoftDelete();
                    _dbContext.VendorAddresses.Update(vendorAddress);
                    _dbContext.Addresses.Update(vendorAddress.Address);
                }
                vendor.SoftDelete();
                _dbContext.Vendors.Update(vendor);
                await _dbContext.SaveChangesAsync();
            }
        }
    }
}
