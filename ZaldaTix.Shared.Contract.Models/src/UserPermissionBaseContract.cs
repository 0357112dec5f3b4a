/*
 * Pairs an application user with a module action int code, with an IsDeny flag that reads false
 * when never set.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class UserPermissionBaseContract : BaseContract
    {
        public virtual Guid UserPermissionID { get; set; }
        public virtual Guid ApplicationUserId { get; set; }
        public virtual int ModuleActionID { get; set; }
        public virtual bool IsDeny { get; set; }

        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
