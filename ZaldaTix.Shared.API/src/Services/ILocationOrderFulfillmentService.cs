/*
 * Declares management of fulfillment types attached to locations: listing all or by location id,
 * creating, deleting, setting active status, and batch updating from an array of contracts.
 */
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface ILocationOrderFulfillmentService
    {
        Task<List<LocationOrderFulfillmentTypeContract>> Get();

        Task<List<LocationOrderFulfillmentTypeContract>> GetFromLocation(Guid locationID);

        Task<LocationOrderFulfillmentTypeContract> Create(LocationOrderFulfillmentTypeContract contract);

        Task Delete(Guid id);

        /// <summary>
        /// saveChange is optional and defaults to true.
        /// </summary>
        Task SetActive(Guid id, bool status, bool saveChange = true);

        Task Update(LocationOrderFulfillmentTypeContract[] contracts);
    }
}
