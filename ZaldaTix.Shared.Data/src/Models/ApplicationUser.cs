/*
 * Extends the ASP.NET Core Identity user with a Guid key created in code, a link to its company,
 * name, login, password and signature fields, and navigations to permissions, roles, orders,
 * inventory counts, time clocks, PINs, preferences and notification settings. Like the role, it
 * declares the tenant and soft-delete members itself because its base is IdentityUser<Guid>. The
 * constructor stamps CreatedOn with the current UTC time; LastModifiedOn has no default here.
 */
using Microsoft.AspNetCore.Identity;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class ApplicationUser : IdentityUser<Guid>, ISoftDeleteEntity, ITenantEntity
    {
        public ApplicationUser()
        {
            CreatedOn = DateTimeOffset.UtcNow;
        }

        #region Properties
        [Key]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)]
        [Required]
        public override Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// ForeignKey names the Company navigation; the Guid is non-nullable, so every user belongs
        /// to one company.
        /// </summary>
        [ForeignKey("Company")]
        public Guid CompanyID { get; set; }
        public virtual Company Company { get; set; }
        public NotificationConfig NotificationConfig { get; set; }
        public string GivenName { get; set; }
        public bool Active { get; set; }
        public string Login { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public string Signature { get; set; }
        #endregion

        #region Associations
        public virtual IList<UserPermission> UserPermissions { get; set; }
        public virtual IList<ApplicationUserRole> UserRoles { get; set; }
        public virtual IList<Order> Orders { get; set; }
        /// <summary>
        /// The two InverseProperty attributes split InventoryHistory links into primary and
        /// secondary count staff, so one user can appear in either role on separate counts.
        /// </summary>
        [InverseProperty(nameof(InventoryHistory.PrimaryCountStaffMember))]
        public virtual IList<InventoryHistory> InventoryHistoryPrimaryCountStaffs { get; set; }
        [InverseProperty(nameof(InventoryHistory.SecondaryCountStaffMember))]
        public virtual IList<InventoryHistory> InventoryHistorySecondaryCountStaffs { get; set; }
        #endregion


        #region TenantEntity
        public Guid? TenantIdentifierID { get; set; }
        public TenantIdentifier TenantIdentifier { get; set; }
        public bool? IsDeleted { get; set; }
        public DateTimeOffset? DeletedAt { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset LastModifiedOn { get; set; }
        public UserPreference UserPreference { get; set; }
        public virtual IList<TimeClock> TimeClocks { get; set; }
        public virtual IList<UserPin> UserPins { get; set; }
        #endregion
    }
}
