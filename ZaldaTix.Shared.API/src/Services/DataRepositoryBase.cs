/*
 * Gives entity types a shared set of data operations over a single Entity Framework context.
 * Subclasses pass in the context and three delegates: one picks the entity's DbSet, one reads its
 * Guid key and one writes it. The public methods forward to protected ones. Reads pass through one
 * query pipeline that applies the optional DataRequest filter, ordering and paging. Writes look up
 * the row by key and then call SaveChangesAsync right away. Disposing the repository disposes the
 * context it was given.
 */
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.DataContexts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace ZaldaTix.Shared.API.Services
{
    public abstract class DataRepositoryBase<T> : IDisposable where T : class, new()
    {
        /// <summary>
        /// The repository owns this context, so it is disposed together with the repository.
        /// </summary>
        protected DefaultDbContext DBContext { get; set; }
        /// <summary>
        /// Every query and write gets its set through this delegate, so each call resolves the set
        /// from the current context.
        /// </summary>
        private Func<DefaultDbContext, DbSet<T>> GetDbSet { get; set; }
        private Func<T, Guid> GetEntityKey { get; set; }
        /// <summary>
        /// Used only when an entity with an empty key is saved, to give it a freshly generated key.
        /// </summary>
        private Action<T, Guid> SetEntityKey { get; set; }

        public DataRepositoryBase(DefaultDbContext dbContext,
            Func<DefaultDbContext, DbSet<T>> getDbSet,
            Func<T, Guid> getEntityKey,
            Action<T, Guid> setEntityKey)
        {
            DBContext = dbContext;
            GetDbSet = getDbSet;
            GetEntityKey = getEntityKey;
            SetEntityKey = setEntityKey;
        }

        public async Task<T> GetEntityAsync(Guid id)
        {
            return await GetEntityAsync(GetDbSet, id);
        }

        public async Task<TOutput> GetEntityAsync<TOutput>(Guid id) where TOutput : class
        {
            return await GetEntityAsync<TOutput>(GetDbSet, id);
        }

        public async Task<IList<T>> GetEntitiesAsync(DataRequest<T> request = null)
        {
            return await GetEntitiesAsync(GetDbSet, request);
        }

        public async Task<IList<TOutput>> GetEntitiesAsync<TOutput>(DataRequest<T> request = null) where TOutput : class
        {
            return await GetEntitiesAsync<TOutput>(GetDbSet, request);
        }

        public async Task<int> GetEntitiesCountAsync(DataRequest<T> request)
        {
            return await GetCountAsync(GetDbSet, request);
        }

        public async Task<int> CreateEntityAsync(T model)
        {
            // Create and update share one path, so creating with a key that already exists
            // overwrites that row instead of adding a second one.
            return await CreateOrUpdateEntityAsync(model, GetDbSet, GetEntityKey);
        }

        public async Task<int> UpdateEntityAsync(T model)
        {
            return await CreateOrUpdateEntityAsync(model, GetDbSet, GetEntityKey);
        }

        public async Task<int> DeleteEntitiesAsync(params T[] models)
        {
            return await DeleteEntitiesAsync(GetDbSet, models);
        }

        public async Task<int> DeleteEntitiesAsync(params Guid[] keys)
        {
            // Each key is resolved through its own Find call before the removal; keys that match no
            // row are skipped, and when none match nothing is deleted.
            var models = keys.Select(key => GetDbSet(DBContext).Find(new object[] { key })).Where(model => model != null).ToArray();
            // An empty keys array skips the short-circuit and reaches the inner delete, which
            // throws because it has no items.
            return keys.Length > 0 && models.Length == 0 ? 0 : await DeleteEntitiesAsync(GetDbSet, models);
        }

        protected async Task<T> GetEntityAsync(Func<DefaultDbContext, DbSet<T>> dbSet, Guid ID)
        {
            // FindAsync looks at entities the context already tracks before it queries the
            // database, and it yields null when no row has the key.
            return await dbSet(DBContext).FindAsync(ID);
        }

        protected async Task<TOutput> GetEntityAsync<TOutput>(Func<DefaultDbContext, DbSet<T>> dbSet, Guid ID) where TOutput : class
        {
            var item = await dbSet(DBContext).FindAsync(ID);
            // A missing row stays null and is not mapped.
            return item?.MapToModel<TOutput>();
        }

        private IQueryable<T> QueryEntity(Func<DefaultDbContext, DbSet<T>> dbSet, DataRequest<T> request)
        {
            var items = dbSet(DBContext);
            return CompleteQueryEntityWithRequestParams(items, request);
        }

        private IQueryable<T> CompleteQueryEntityWithRequestParams(IQueryable<T> items, DataRequest<T> request)
        {
            if (request != null)
            {
                // Steps run as filter, then order, then skip, then take. For example, Skip 20 with
                // Take 10 returns the 21st to 30th matching rows.
                if (request.Where != null)
                    items = items.Where(request.Where);
                if (request.OrderBy != null)
                    items = items.OrderBy(request.OrderBy);
                // This is applied after OrderBy, so when both are set the descending key becomes
                // the primary sort.
                if (request.OrderByDesc != null)
                    items = items.OrderByDescending(request.OrderByDesc);
                if (request.Skip.HasValue)
                    items = items.Skip(request.Skip.Value);
                if (request.Take.HasValue)
                    items = items.Take(request.Take.Value);
            }
            return items;
        }

        protected async Task<IList<T>> GetEntitiesAsync(Func<DefaultDbContext, DbSet<T>> dbSet, DataRequest<T> request = null)
        {
            var items = QueryEntity(dbSet, request);
            // Results are not tracked. Edited copies must go back through
            // CreateOrUpdateEntityAsync, where being detached makes them get copied onto the
            // tracked row.
            return await items.AsNoTracking().ToListAsync();
        }

        protected async Task<IList<TOutput>> GetEntitiesAsync<TOutput>(Func<DefaultDbContext, DbSet<T>> dbSet, DataRequest<T> request = null) where TOutput : class
        {
            var items = QueryEntity(dbSet, request);
            // The mapping is composed onto the query before it runs, so filtering and paging apply
            // to the source rows.
            var outputs = items.SelectTo<T, TOutput>();
            return await outputs.AsNoTracking().ToListAsync();
        }

        protected async Task<int> GetCountAsync(Func<DefaultDbContext, DbSet<T>> dbSet, DataRequest<T> request = null)
        {
            var items = QueryEntity(dbSet, request);
            // Skip and Take also affect the count. With 50 matches, Skip 40 and Take 20 give 10.
            return await items.CountAsync();
        }

        protected IQueryable<T> AttachRequestToQuery(IQueryable<T> query, DataRequest<T> request = null)
        {
            return CompleteQueryEntityWithRequestParams(query, request);
        }

        protected async Task<int> CreateOrUpdateEntityAsync(T entity, Func<DefaultDbContext, DbSet<T>> dbSet, Func<T, Guid> key)
        {
            // An empty key gets a new Guid, so the lookup below finds nothing and the entity is
            // inserted.
            if (key(entity) == Guid.Empty)
                SetEntityKey(entity, Guid.NewGuid());
            var existingItem = dbSet(DBContext).Find(key(entity));
            if (existingItem != null)
            {
                // A detached instance is not the tracked row, so its values are copied onto the
                // tracked one. An instance that is already tracked carries its changes itself.
                if (DBContext.Entry(entity).State == EntityState.Detached)
                    entity.MapToModel<T>(existingItem);
            }
            else
            {
                // CreatedOn is set only on insert, while LastModifiedOn is set on both insert and
                // update.
                if (entity is EntityBase)
                    (entity as EntityBase).CreatedOn = DateTime.UtcNow;
                dbSet(DBContext).Add(entity);
            }
            (entity as EntityBase).LastModifiedOn = DateTime.UtcNow;
            return await DBContext.SaveChangesAsync();
        }

        protected async Task<int> DeleteEntitiesAsync(Func<DefaultDbContext, DbSet<T>> dbSet, params T[] items)
        {
            // An empty array is rejected before anything is removed or saved.
            if (items.Length == 0)
                throw new ArgumentOutOfRangeException("Expect at least one item to delete");
            dbSet(DBContext).RemoveRange(items);
            return await DBContext.SaveChangesAsync();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (DBContext != null)
                {
                    // This also disposes the context that the constructor received from the
                    // caller.
                    DBContext.Dispose();
                }
            }
        }
    }
}
