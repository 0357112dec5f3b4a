/*
 * Stores a pin as a string for an application user; the concrete subclass adds nothing.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class UserPinBaseContract : BaseContract
    {
        public virtual Guid UserPinID { get; set; }
        public virtual string Pin { get; set; }
        public virtual Guid ApplicationUserId { get; set; }

        public virtual Guid? TenantIdentifierID { get; set; }
    }

    public class UserPinContract : UserPinBaseContract
    {
    }
}
