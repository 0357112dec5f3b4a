/*
 * Extends the ASP.NET Core Identity role with a Guid key, an active flag, notification fields and
 * navigations to role permissions and user-role links. Because it already derives from
 * IdentityRole<Guid>, it declares the tenant and soft-delete members itself.
 */
using Microsoft.AspNetCore.Identity;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class ApplicationRole : IdentityRole<Guid>, ISoftDeleteEntity, ITenantEntity
    {
        #region Properties
        /// <summary>
        /// Overrides the Identity Id so the key comes from the initializer, not the database.
        /// </summary>
        [Key]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)]
        [Required]
        public override Guid Id { get; set; } = Guid.NewGuid();
        public bool IsActive { get; set; }
        public int Notifications { get; set; }
        public int NotificationId { get; set; }
        #endregion

        #region Associations
        public virtual ICollection<RolePermission> RolePermissions { get; set; }
        public virtual ICollection<ApplicationUserRole> UserRoles { get; set; }
        #endregion

        #region TenantEntity
        public Guid? TenantIdentifierID { get; set; }
        public TenantIdentifier TenantIdentifier { get; set; }
        /// <summary>
        /// Soft-delete state is a nullable flag plus timestamp, and the tenant link above may also
        /// be null.
        /// </summary>
        public bool? IsDeleted { get; set; }
        public DateTimeOffset? DeletedAt { get; set; }
        public bool ExcludedTimeClock { get; set; }
        #endregion
    }
}
