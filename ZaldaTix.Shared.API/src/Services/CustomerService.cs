using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// Customer service implementation.
    /// </summary>
    public class CustomerService : DataRepositoryBase<Customer>, ICustomerService
    {
        private readonly DefaultDbContext _dbContext;
        private readonly ILogService _logService;

        /// <summary>
        /// The base repository is bound to the Customers set, keyed and assigned by CustomerID.
        /// </summary>
        public CustomerService(DefaultDbContext dbContext, ILogService logService)
            : base(dbContext, e => e.Customers, e => e.CustomerID, (e, id) => e.CustomerID = id)
        {
            _dbContext = dbContext;
            _logService = logService;
        }

        /// <summary>
        /// Method to get a single Customer record.
        /// </summary>
        public async Task<CustomerContract> GetCustomerAsync(Guid ID)
        {
            return await GetEntityAsync<CustomerContract>(ID);
        }

        /// <summary>
        /// Method to get a set of Customer records.
        /// </summary>
        public async Task<IList<CustomerContract>> GetCustomersAsync(DataRequest<Customer> request)
        {
            return await GetEntitiesAsync<CustomerContract>(request);
        }

        /// <summary>
        /// Method to get the count of Customer records.
        /// </summary>
        public async Task<int> GetCustomersCountAsync(DataRequest<Customer> request)
        {
            return await GetEntitiesCountAsync(request);
        }

        /// <summary>
        /// Method to update a Customer record.
        /// </summary>
        public async Task<int> UpdateCustomerAsync(CustomerContract contract)
        {
            // Get existing Customer from database
            var model = (contract.CustomerID == Guid.Empty) ? null
                : await GetEntityAsync(contract.CustomerID);
            
            if (model != null)
            {
                contract.MapToModel(model);

                // Update existing Customer record
                return await UpdateEntityAsync(model);
            }

            // Zero means nothing was updated: the ID was empty or no matching record exists.
            return 0;
        }

        /// <summary>
        /// Method to create a Customer record.
        /// </summary>
        public async Task<int> CreateCustomerAsync(CustomerContract contract)
        {
            // Throw error if new Customer does NOT have a system-generated identifier provided
            if (contract.CustomerID != Guid.Empty)
                throw new InvalidActionException("Expect new Customer without an existing identifier");

            // Get data map from the data contract
            var model = new Customer();
            contract.MapToModel(model);

            // Create a Customer record
            return await CreateEntityAsync(model);
        }

        /// <summary>
        /// Method to delete a specific Customer record.
        /// </summary>
        public async Task<int> DeleteCustomerAsync(CustomerContract model)
        {
            // Get data map from the data contract
            var customer = new Customer { CustomerID = model.CustomerID };

            return await DeleteEntitiesAsync(new[] { customer });
        }

        /// <summary>
        /// Method to delete a specific Customer record.
        /// </summary>
        public async Task<int> DeleteCustomerAsync(Guid customerId)
        {
            // Deletes by key alone, with no prior load.
            return await DeleteEntitiesAsync(new[] { customerId });
        }
    }
}
