/*
 * Handles a DataChanges message from the cloud by replaying each change against a fresh
 * DefaultDbContext. It finds the row by entity name and keys, then removes it, or creates or
 * updates it property by property. For every change it queues a DataChangeSyncStatus row, and it
 * saves the whole batch once at the end. Any exception, such as an unknown entity name or a
 * conversion failure, propagates out of Handler. In that case the save is not reached and nothing
 * from the message is written.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.DataMessage;

namespace ZaldaTix.Local.DataMessage
{
    /// <summary>
    /// Applies the changes the cloud sent to the local database: added and modified rows are written with the
    /// values sent (a modification only its modified properties, when it names them), deleted rows are removed.
    /// Saved without data sync, so they are not published back; recorded as FromExternal sync rows.
    /// </summary>
    public class LocalDataSyncRequestHandler : IDataMessageHandler<DataChanges>
    {
        /// <summary>
        /// Root provider; a DbContext is never held here, a scope is created per message instead.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;

        public LocalDataSyncRequestHandler(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public async Task<bool> Handler(string channelName, DataChanges data)
        {
            // One scope per message, so each message gets its own DbContext and change tracker,
            // disposed when Handler returns.
            using var scope = _serviceProvider.CreateScope();
            using var dbContext = scope.ServiceProvider.GetRequiredService<DefaultDbContext>();
            foreach (var change in data.Changes)
            {
                // EntityName is the entity type's metadata name taken on the sending side, so both
                // sides must share the same model.
                var entityType = dbContext.Model.FindEntityType(change.EntityName);
                var entity = await dbContext.RowByKeys(entityType, change.EntityKeys).FirstOrDefaultAsync();

                // Deleting a row that is already gone changes nothing, but a sync row is still
                // recorded below.
                if (change.Action == DataChangeAction.Deleted)
                {
                    if (entity != null)
                        dbContext.Remove(entity);
                }
                else
                {
                    // A Modified change for a row missing locally is treated like an addition and
                    // inserts it with all values sent.
                    var isNew = entity == null;
                    if (isNew)
                    {
                        // ToObject only fills CLR properties, which is why the loop below writes
                        // every named value through the entry as well.
                        entity = change.Values.ToObject(entityType.ClrType);
                        dbContext.Add(entity);
                    }
                    var entry = dbContext.Entry(entity);
                    // Chooses which values to write. For an existing row with Action Modified and
                    // ModifiedProperties ["Price"], only Price is set. For Added, or Modified with
                    // no list, every property in Values is written. For example, an Added change
                    // for a row that already exists overwrites all of its sent values.
                    var names = !isNew && change.Action == DataChangeAction.Modified && change.ModifiedProperties?.Length > 0
                        ? change.ModifiedProperties
                        : change.Values.Properties().Select(p => p.Name).ToArray();
                    // Shadow properties too, which the object itself does not carry.
                    foreach (var name in names)
                    {
                        var property = entityType.FindProperty(name);
                        // Key properties are skipped because EF Core does not allow changing the
                        // key of a tracked entity. A new row already got its keys from ToObject.
                        // Names the model does not know, or that Values lacks, are ignored.
                        if (property == null || property.IsPrimaryKey() || !change.Values.TryGetValue(name, out var value))
                            continue;
                        // The JSON token is converted to the property's CLR type, so an enum or
                        // Guid arrives typed as the model expects.
                        entry.Property(name).CurrentValue = value.ToObject(property.ClrType);
                    }
                }

                // Recorded for deletions too. FromExternal and IsSyncd are set so this row counts
                // as already synced.
                dbContext.DataChangeSyncStatuses.Add(new DataChangeSyncStatus
                {
                    SaveChangeID = data.SaveChangeID,
                    SavedAt = data.SavedAt,
                    EntityKeys = change.EntityKeys,
                    EntityName = change.EntityName,
                    Action = change.Action,
                    ModifiedProperties = change.ModifiedProperties,
                    FromExternal = true,
                    IsSyncd = true,
                    ChangedBy = data.ChangedBy,
                    ChangeMadeByLocationTenantIdentifierID = data.LocationTenantIdentifierID
                });
            }
            // A single save for all changes in the message; the sync rows are written together
            // with the data they describe.
            await dbContext.SaveChangesAsyncWithoutDataSync();
            // True is returned only after the save completes; failures surface as exceptions
            // instead of false.
            return true;
        }
    }
}
