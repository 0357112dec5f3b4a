/*
 * Declares vendor lookup by id, a listing driven by a DataRequest over Vendor, a count for the
 * same request type, and create, update and delete calls.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace ZaldaTix.Shared.API.Services
{
    public interface IVendorService
    {
        Task<VendorContract> GetVendor(System.Guid id);
        Task<IList<VendorContract>> GetVendorsAsync(DataRequest<Vendor> request);
        /// <summary>
        /// Takes the same DataRequest&lt;Vendor&gt; type as GetVendorsAsync, so one request can
        /// drive both the list and its count.
        /// </summary>
        Task<int> GetVendorsCountAsync(DataRequest<Vendor> request);
        Task UpdateVendorAsync(VendorContract contract);
        Task CreateVendorAsync(VendorContract contract);
        Task DeleteVendorAsync(System.Guid id);
        Task DeleteMany(Guid[] ids);
    }
}
