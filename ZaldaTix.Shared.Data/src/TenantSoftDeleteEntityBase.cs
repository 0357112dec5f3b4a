/*
 * Tenant-owned base entity that also carries the soft-delete flag and deletion time.
 */
using System;

namespace ZaldaTix.Shared.Data
{
    public abstract class TenantSoftDeleteEntityBase : TenantEntityBase, ISoftDeleteEntity
    {
        public bool? IsDeleted { get; set; }
        public DateTimeOffset? DeletedAt { get; set; }
    }
}
