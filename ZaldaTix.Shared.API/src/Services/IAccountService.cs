/*
 * Declares the account service contract. It covers reads by id, filtered lists and counts through
 * DataRequest<Account>, create, update, single and batch delete, and changes to an account's
 * active status.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IAccountService
    {
        Task<List<AccountContract>> GetAll();
        Task<List<AccountContract>> GetMany(DataRequest<Account> request);
        Task<int> GetCount(DataRequest<Account> request);
        /// <summary>
        /// Returns the Account data model rather than an AccountContract, unlike GetAll and
        /// GetMany.
        /// </summary>
        Task<Account> GetOne(Guid id);
        Task Create(AccountUpdateContract data);
        Task Update(Guid id, AccountUpdateContract data);
        Task Delete(Guid id);
        Task DeleteMany(Guid[] ids);
        Task SetActiveStatus(Guid id, bool status);
    }
}
