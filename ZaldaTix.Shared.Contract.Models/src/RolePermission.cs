/*
 * Pairs an application role, by Guid, with a module action, by int code; the concrete subclass
 * only makes the shape instantiable.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class RolePermissionBaseContract : BaseContract
    {
        public virtual Guid RolePermissionID { get; set; }
        public virtual Guid ApplicationRoleId { get; set; }
        public virtual int ModuleActionID { get; set; }

        public virtual Guid? TenantIdentifierID { get; set; }
    }

    public class RolePermissionContract : RolePermissionBaseContract
    {
    }
}
