/*
 * Declares asynchronous reads, creation, update and deletion of variant groups, plus a
 * POSVariantGroup listing and a variant option listing.
 */
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IVariantService
    {
        Task<List<VariantGroupContract>> GetMany();
        Task<VariantGroupContract> GetById(Guid id);
        Task<List<POSVariantGroup>> GetPOSVariantGroups();

        Task<VariantGroupContract> Create(VariantGroupContract contract);
        /// <summary>
        /// Update takes the id separately from the contract and returns a VariantGroupContract.
        /// </summary>
        Task<VariantGroupContract> Update(Guid id, VariantGroupContract contract);
        Task Delete(Guid id);
        Task DeleteMany(Guid[] ids);
        Task<List<VariantOptionContract>> getVariantOptions();
    }
}
