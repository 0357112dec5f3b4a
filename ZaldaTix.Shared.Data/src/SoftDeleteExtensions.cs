/*
 * Marks, unmarks and tests soft deletion by setting IsDeleted and DeletedAt together. Deleting
 * stamps the current UTC time, and undoing sets the flag to false and clears the time.
 */
using System;
using System.Collections.Generic;

namespace ZaldaTix.Shared.Data
{
    public static class SoftDeleteExtensions
    {
        public static void SoftDelete(this ISoftDeleteEntity entity)
        {
            entity.IsDeleted = true;
            entity.DeletedAt = DateTimeOffset.UtcNow;
        }

        /// <summary>
        /// Marks every entity; an IQueryable is run (and its rows tracked) by the enumeration.
        /// </summary>
        public static void SoftDelete(this IEnumerable<ISoftDeleteEntity> entities)
        {
            foreach (var entity in entities)
            {
                entity.SoftDelete();
            }
        }

        public static void UndoSoftDelete(this ISoftDeleteEntity entity)
        {
            entity.IsDeleted = false;
            entity.DeletedAt = null;
        }

        public static bool HasBeenDeleted(this ISoftDeleteEntity entity)
        {
            // A null IsDeleted counts as not deleted, so a row that was never marked either way
            // reads as live.
            return entity.IsDeleted == true;
        }
    }
}
