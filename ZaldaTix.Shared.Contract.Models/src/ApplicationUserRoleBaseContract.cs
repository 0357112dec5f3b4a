using System;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Abstract base for a user-role link.
    /// </summary>
    public abstract class ApplicationUserRoleBaseContract : BaseContract
    {
        public virtual Guid UserId { get; set; }
        public virtual Guid RoleId { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
