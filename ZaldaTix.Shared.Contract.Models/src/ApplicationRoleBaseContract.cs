/*
 * Describes an application role as virtual properties over BaseContract, with both a Name and a
 * NormalizedName plus a ConcurrencyStamp string.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ApplicationRoleBaseContract : BaseContract
    {
        public virtual System.Guid Id { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual int Notifications { get; set; }
        public virtual int NotificationId { get; set; }
        /// <summary>
        /// Nullable, so a role can carry no tenant identifier.
        /// </summary>
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
        public virtual bool ExcludedTimeClock { get; set; }
        public virtual string Name { get; set; }
        public virtual string NormalizedName { get; set; }
        public virtual string ConcurrencyStamp { get; set; }
    }
}
