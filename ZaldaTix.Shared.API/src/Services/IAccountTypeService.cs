/*
 * Declares account type management over AccountTypeContract and AccountTypeUpdateContract, with
 * single and batch deletes by id.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IAccountTypeService
    {
        /// <summary>
        /// Takes the same DataRequest&lt;AccountType&gt; type as GetCount, so one request value can
        /// be passed to both.
        /// </summary>
        Task<IList<AccountTypeContract>> GetMany(DataRequest<AccountType> request);
        Task<int> GetCount(DataRequest<AccountType> request);

        Task Create(AccountTypeUpdateContract data);
        Task Update(Guid id, AccountTypeUpdateContract data);
        Task Delete(Guid id);
        Task DeleteMany(Guid[] ids);
    }
}
