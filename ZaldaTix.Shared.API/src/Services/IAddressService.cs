/*
 * Declares address access. It has single reads by id, searches and counts through
 * DataRequest<Address>, int-returning create, update and delete calls, linking an address to
 * another entity, and batch deletion. Every member returns a Task except one search.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IAddressService
    {
        Task<AddressContract> GetAddressAsync(Guid ID);
        /// <summary>
        /// The only synchronous member here; it takes a locationId beside the request.
        /// </summary>
        IList<AddressContract> GetSearchAddressesWithLocations(DataRequest<Address> request, Guid locationId);
        Task<IList<AddressContract>> GetSearchAddressesAsync(DataRequest<Address> request);
        Task<int> GetSearchAddressesCountAsync(DataRequest<Address> request);
        Task<IList<AddressContract>> GetAddressesAsync(DataRequest<Address> request);
        Task<int> GetAddressesCountAsync(DataRequest<Address> request);
        Task<int> UpdateAddressAsync(AddressContract contract);
        Task<int> CreateAddressAsync(AddressContract contract);
        Task<int> DeleteAddressAsync(AddressContract model);
        /// <summary>
        /// Overload of the contract-based delete that needs only the address id.
        /// </summary>
        Task<int> DeleteAddressAsync(Guid ID);

        /// <summary>
        /// Links an address to the entity with the given entityId; entityType names the kind of entity.
        /// </summary>
        Task InsertEntityAddress(Guid entityId, AddressContract addressContract, AddressEntityType entityType);
        /// <summary>
        /// Takes a List of ids rather than an array and returns no count, unlike the single
        /// deletes.
        /// </summary>
        Task DeleteAddressMany(List<Guid> IDs);
    }
}
