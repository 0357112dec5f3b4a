/*
 * Base entity that adds a nullable soft-delete flag and a deletion time.
 */
using System;

namespace ZaldaTix.Shared.Data
{
    public abstract class SoftDeleteEntityBase : EntityBase, ISoftDeleteEntity
    {
        public bool? IsDeleted { get; set; }
        public DateTimeOffset? DeletedAt { get; set; }
    }
}
