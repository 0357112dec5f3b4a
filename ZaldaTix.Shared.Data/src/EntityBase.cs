using System;

namespace ZaldaTix.Shared.Data
{
    /// <summary>
    /// Audit times that DefaultDbContext stamps on every save of an added or modified entity.
    /// </summary>
    public abstract class EntityBase
    {
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset LastModifiedOn { get; set; }
    }
}
