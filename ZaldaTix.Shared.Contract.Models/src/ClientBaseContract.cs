/*
 * Carries a client record as virtual properties over BaseContract, including a token key string
 * and the registration time as a DateTimeOffset.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ClientBaseContract : BaseContract
    {
        public virtual System.Guid ClientID { get; set; }
        public virtual string Name { get; set; }
        public virtual string TokenKey { get; set; }
        public virtual System.DateTimeOffset RegisteredOn { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
