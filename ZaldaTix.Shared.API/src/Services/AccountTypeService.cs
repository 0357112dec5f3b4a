/*
 * Manages AccountType rows through DataRepositoryBase, which the constructor binds to the
 * AccountType set and its AccountTypeID key. Single-item create, delete, count and update go
 * through the base helpers, while DeleteMany filters and removes rows directly and GetMany layers
 * the request onto an untracked query projected to contracts.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
	public class AccountTypeService : DataRepositoryBase<AccountType>, IAccountTypeService
	{
		public AccountTypeService(DefaultDbContext dbContext) : base(dbContext, ctx => ctx.AccountType, m => m.AccountTypeID, (m, key) => m.AccountTypeID = key)
		{
		}

		public async Task Create(AccountTypeUpdateContract data)
		{
			AccountType model = data.MapToModel<AccountType>();
			await base.CreateEntityAsync(model);
		}

		public async Task Delete(Guid id)
		{
			await DeleteEntitiesAsync(new Guid[] { id });
		}

		public async Task DeleteMany(Guid[] ids)
		{
			// Rows whose id is not in the array are untouched; an empty array leaves nothing to
			// remove.
			var types = DBContext.AccountType.Where(u => ids.Contains(u.AccountTypeID));
			DBContext.AccountType.RemoveRange(types);
			await DBContext.SaveChangesAsync();
		}

		public Task<int> GetCount(DataRequest<AccountType> request)
		{
			return GetEntitiesCountAsync(request);
		}

		public async Task<IList<AccountTypeContract>> GetMany(DataRequest<AccountType> request)
		{
			return await base.AttachRequestToQuery(this.DBContext.AccountType, request)
				.AsNoTracking()
				.SelectTo<AccountType, AccountTypeContract>()
				.ToListAsync();
		}

		public async Task Update(Guid id, AccountTypeUpdateContract data)
		{
			var entity = await base.GetEntityAsync(id);
			// An unknown id leaves the data unchanged and raises no error.
			if (entity != null)
			{
				data.MapToModel(entity);
				await UpdateEntityAsync(entity);
			}
		}
	}
}
