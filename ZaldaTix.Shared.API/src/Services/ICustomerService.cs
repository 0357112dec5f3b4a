/*
 * Declares customer reads, counts and changes. Every write returns Task<int>, and deletion accepts
 * either a CustomerContract or a Guid.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface ICustomerService
    {
        Task<CustomerContract> GetCustomerAsync(Guid ID);
        /// <summary>
        /// Takes the same DataRequest&lt;Customer&gt; type as GetCustomersCountAsync, so one
        /// request value can feed both the list and the count.
        /// </summary>
        Task<IList<CustomerContract>> GetCustomersAsync(DataRequest<Customer> request);
        Task<int> GetCustomersCountAsync(DataRequest<Customer> request);
        Task<int> UpdateCustomerAsync(CustomerContract contract);
        Task<int> CreateCustomerAsync(CustomerContract contract);
        Task<int> DeleteCustomerAsync(CustomerContract model);
        Task<int> DeleteCustomerAsync(Guid customerId);
    }
}
