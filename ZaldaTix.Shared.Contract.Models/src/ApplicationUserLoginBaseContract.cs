using System;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Abstract base for a user's external login.
    /// </summary>
    public abstract class ApplicationUserLoginBaseContract : BaseContract
    {
        public virtual string LoginProvider { get; set; }
        public virtual string ProviderKey { get; set; }
        public virtual string ProviderDisplayName { get; set; }
        public virtual Guid UserId { get; set; }
    }
}
