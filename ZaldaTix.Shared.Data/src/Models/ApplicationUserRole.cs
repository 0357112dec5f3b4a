/*
 * Extends the Identity user-role join with navigations to the user and role plus tenant and
 * soft-delete fields, tying one user to one role within a tenant.
 */
using Microsoft.AspNetCore.Identity;
using System;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class ApplicationUserRole : IdentityUserRole<Guid>, ISoftDeleteEntity, ITenantEntity
    {
        public ApplicationUserRole()
        {

        }

        #region Associations
        public virtual ApplicationUser User { get; set; }
        public virtual ApplicationRole Role { get; set; }
        #endregion

        public Guid? TenantIdentifierID { get; set; }
        public TenantIdentifier TenantIdentifier { get; set; }
        public bool? IsDeleted { get; set; }
        public DateTimeOffset? DeletedAt { get; set; }
    }
}
