using System;

namespace ZaldaTix.Shared.Data
{
    /// <summary>
    /// A row that is marked deleted instead of removed; the global filter hides rows whose IsDeleted is true.
    /// </summary>
    public interface ISoftDeleteEntity
    {
        bool? IsDeleted { get; set; }
        DateTimeOffset? DeletedAt { get; set; }
    }
}
