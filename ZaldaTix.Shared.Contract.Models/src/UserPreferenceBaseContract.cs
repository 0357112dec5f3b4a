/*
 * Holds a user's language preference as free text, keyed by its own Guid and the user's.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class UserPreferenceBaseContract : BaseContract
    {
        public virtual Guid UserPreferenceId { get; set; }
        public virtual Guid ApplicationUserId { get; set; }
        public virtual string Language { get; set; }

        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
