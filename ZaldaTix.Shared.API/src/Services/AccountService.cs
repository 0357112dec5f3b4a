/*
 * Handles create, read, update and delete for Account rows, mostly through the DataRepositoryBase
 * helpers configured in the constructor. Bulk deletion, the full listing, the detail lookup and
 * the active-status toggle query DBContext.Accounts directly instead. Reads return contracts
 * projected with SelectTo, except GetOne, which returns the untracked entity.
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
	public class AccountService : DataRepositoryBase<Account>, IAccountService
	{
		public AccountService(DefaultDbContext dbContext)
			: base(dbContext, ctx => ctx.Accounts, m => m.AccountID, (m, key) => m.AccountID = key)
		{
		}

		public Task Create(AccountUpdateContract data)
		{
			Account account = data.MapToModel<Account>();
			return this.CreateEntityAsync(account);
		}

		public Task Delete(Guid id)
		{
			return this.DeleteEntitiesAsync(new Guid[] { id });
		}


		public Task DeleteMany(Guid[] ids)
		{
			// Contains becomes an IN filter, so unknown or duplicate ids are ignored and an empty
			// array removes nothing before the single save.
			var accounts = this.DBContext.Accounts.Where(e => ids.Contains(e.AccountID));
			this.DBContext.Accounts.RemoveRange(accounts);
			return this.DBContext.SaveChangesAsync();


		}

		public Task<List<AccountContract>> GetAll()
		{
			return this.DBContext.Accounts.SelectTo<Account, AccountContract>().ToListAsync();
		}

		public Task<int> GetCount(DataRequest<Account> request)
		{
			return base.GetEntitiesCountAsync(request);
		}

		public Task<List<AccountContract>> GetMany(DataRequest<Account> request)
		{
			return base.AttachRequestToQuery(this.DBContext.Accounts, request)
				.AsNoTracking()
				.SelectTo<Account, AccountContract>()
				.ToListAsync();
		}

		public Task<Account> GetOne(Guid id)
		{
			// Eager-loads the six related item and category navigations in one query; the result
			// is untracked and null when no account has this id.
			return DBContext.Accounts.Include(e => e.COGSItem).Include(e => e.COGSItemCategory).Include(e => e.InventoryItem).
				Include(e => e.InventoryItemCategory).Include(e => e.RevenueItem).Include(e => e.RevenueItemCategory).AsNoTracking()
				.FirstOrDefaultAsync(a => a.AccountID == id);
		}

		public Task SetActiveStatus(Guid id, bool status)
		{
			var item = this.DBContext.Accounts.FirstOrDefault(e => e.AccountID == id);
			if (item != null)
			{
				item.InActive = status;
				return DBContext.SaveChangesAsync();

			}
			// An unknown id yields an already completed task without saving anything.
			return Task.FromResult(false);
		}

		public async Task Update(Guid id, AccountUpdateContract data)
		{
			Account account = await GetEntityAsync(id);
			// A missing account is skipped silently; otherwise the contract values are copied onto
			// the loaded entity before it is saved.
			if (account != default(Account))
			{
				data.MapToModel(account);
				await UpdateEntityAsync(account);
			}

		}
	}
}
