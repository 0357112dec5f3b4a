/*
 * Extends the Identity external-login record with a user navigation and soft-delete fields, but no
 * tenant link.
 */
using Microsoft.AspNetCore.Identity;
using System;

namespace ZaldaTix.Shared.Data.Models
{
    public class ApplicationUserLogin : IdentityUserLogin<Guid>, ISoftDeleteEntity
    {
        public ApplicationUserLogin()
        {

        }
        public virtual ApplicationUser User { get; set; }
        public bool? IsDeleted { get; set; }
        public DateTimeOffset? DeletedAt { get; set; }
    }
}
