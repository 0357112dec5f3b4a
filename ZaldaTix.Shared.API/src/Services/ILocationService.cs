/*
 * Declares location management: search and count through DataRequest<Location>, reads by id,
 * int-returning writes, and the location setting of the current user.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface ILocationService
    {
        Task<IList<LocationContract>> Search(DataRequest<Location> request);
        Task<int> SearchCount(DataRequest<Location> request);
        Task<LocationContract> Get(Guid id);
        /// <summary>
        /// subDomain is required; duplicate defaults to false and dupLocationID defaults to null.
        /// </summary>
        Task<int> Create(LocationContract contract, string subDomain, bool duplicate = false, Guid? dupLocationID = null);
        Task<int> Update(Guid id, LocationContract contract);
        Task<int> Delete(Guid id);
        Task<int> DeleteMany(Guid[] ids);
        Task<LocationSettingContract> GetLocationCurrentUser();
    }
}
