/*
 * Captures the rows changed by one save as plain names, keys and JSON values, and is built in one
 * of two ways. The first constructor reads EntityEntry objects from the change tracker before
 * saving. The second rebuilds the changes from stored DataChangeSyncStatus rows by re-reading each
 * row's current values. Both fill the same header fields through the private constructor. On the
 * receiving side, the Changes list is replayed action by action.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Data
{
    /// <summary>
    /// The tenant rows changed by one save. It holds names, keys and values only (no EntityEntry), so it
    /// round-trips through JSON (gRPC payload, background job argument).
    /// </summary>
    public class DataChanges
    {
        /// <summary>
        /// Needed so JSON deserializers can create an empty instance and then set its properties.
        /// </summary>
        public DataChanges()
        {
        }

        /// <summary>
        /// Taken from the change tracker before the save; the entries are read here, while their states hold.
        /// </summary>
        public DataChanges(Guid saveChangeID, DateTime savedAt, IEnumerable<EntityEntry> added, IEnumerable<EntityEntry> modified,
            IEnumerable<EntityEntry> deleted, ChangedBy changedBy, Guid? locationTenantIdentifierID)
            : this(saveChangeID, savedAt, changedBy, locationTenantIdentifierID)
        {
            // Changes are listed as all additions, then modifications, then deletions, not in the
            // order they were made.
            Changes.AddRange(added.Select(e => FromEntry(e, DataChangeAction.Added)));
            Changes.AddRange(modified.Select(e => FromEntry(e, DataChangeAction.Modified)));
            Changes.AddRange(deleted.Select(e => FromEntry(e, DataChangeAction.Deleted)));
        }

        /// <summary>
        /// Rebuilt from stored sync rows; the values are read from the rows as they are now in dbContext
        /// (soft-deleted rows included).
        /// </summary>
        public DataChanges(Guid saveChangeID, DateTime savedAt, DbContext dbContext, List<DataChangeSyncStatus> changes,
            ChangedBy changedBy, Guid? locationTenantIdentifierID)
            : this(saveChangeID, savedAt, changedBy, locationTenantIdentifierID)
        {
            // One DataChange per stored sync row, in the order of the list given.
            foreach (var change in changes)
            {
                var dataChange = new DataChange
                {
                    EntityName = change.EntityName,
                    EntityKeys = change.EntityKeys,
                    Action = change.Action,
                    ModifiedProperties = change.ModifiedProperties
                };
                // Deletions carry no values; only their keys identify the row to remove.
                if (change.Action != DataChangeAction.Deleted)
                {
                    var entityType = dbContext.Model.FindEntityType(change.EntityName);
                    var entity = dbContext.RowByKeys(entityType, change.EntityKeys).FirstOrDefault();
                    // If the row no longer exists, Values stays null for this change.
                    if (entity != null) dataChange.Values = ValuesOf(dbContext.Entry(entity));
                }
                Changes.Add(dataChange);
            }
        }

        /// <summary>
        /// Sets the header fields shared by both public constructors.
        /// </summary>
        private DataChanges(Guid saveChangeID, DateTime savedAt, ChangedBy changedBy, Guid? locationTenantIdentifierID)
        {
            SaveChangeID = saveChangeID;
            SavedAt = savedAt;
            ChangedBy = changedBy;
            LocationTenantIdentifierID = locationTenantIdentifierID;
        }

        public Guid SaveChangeID { get; set; }
        public DateTime SavedAt { get; set; }
        public ChangedBy ChangedBy { get; set; }
        public Guid? LocationTenantIdentifierID { get; set; }
        /// <summary>
        /// Starts empty, so a new instance never has a null list.
        /// </summary>
        public List<DataChange> Changes { get; set; } = new List<DataChange>();

        /// <summary>
        /// Every primary-key property must hold a Guid; the cast throws for any other key type.
        /// ModifiedProperties is empty unless the action is Modified. For example, a Modified entry
        /// with changes to Price and Name lists ["Price", "Name"], while an Added entry gets an
        /// empty array.
        /// </summary>
        private static DataChange FromEntry(EntityEntry entry, DataChangeAction action)
        {
            return new DataChange
            {
                EntityName = entry.Metadata.Name,
                EntityKeys = entry.Metadata.FindPrimaryKey().Properties.Select(p => (Guid)entry.Property(p.Name).CurrentValue).ToArray(),
                Action = action,
                ModifiedProperties = entry.Properties.Where(p => action == DataChangeAction.Modified && p.IsModified).Select(p => p.Metadata.Name).ToArray(),
                Values = action == DataChangeAction.Deleted ? null : ValuesOf(entry)
            };
        }

        /// <summary>
        /// Takes every property of the entry, shadow properties included, keyed by its model name;
        /// each value is the current value, not the original one.
        /// </summary>
        private static JObject ValuesOf(EntityEntry entry)
        {
            return JObject.FromObject(entry.Properties.ToDictionary(p => p.Metadata.Name, p => p.CurrentValue));
        }
    }
}
