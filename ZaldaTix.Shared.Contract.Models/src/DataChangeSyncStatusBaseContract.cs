/*
 * Records one saved data change for syncing: which entity and keys it touched, which properties
 * changed, when it was saved and whether it is synced.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class DataChangeSyncStatusBaseContract : BaseContract
    {
        public virtual System.Guid DataChangeID { get; set; }
        public virtual System.Guid SaveChangeID { get; set; }
        public virtual System.DateTime SavedAt { get; set; }
        /// <summary>
        /// Arrays let one change list several keys; both arrays are null until set.
        /// </summary>
        public virtual System.Guid[] EntityKeys { get; set; }
        public virtual string EntityName { get; set; }
        public virtual string[] ModifiedProperties { get; set; }
        public virtual bool FromExternal { get; set; }
        public virtual bool IsSyncd { get; set; }
        public virtual System.Nullable<System.Guid> ChangeMadeByLocationTenantIdentifierID { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
