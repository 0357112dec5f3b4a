/*
 * Maps a customer who belongs to a company: names, contact and login fields, a required link to
 * its Company, an optional NotificationConfig, and collections of addresses, orders, reservations
 * and loyalty enrollments. CustomerAddress rows point back to it by CustomerID. Customers of a
 * company are reached through the CompanyID key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class Customer : TenantSoftDeleteEntityBase  
    {
        /// <summary>
        /// The key is filled with Guid.NewGuid() when the object is built, and the database is told
        /// not to generate it. Related rows can therefore reference the customer before it is
        /// saved.
        /// </summary>
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid CustomerID { get; set; } = Guid.NewGuid();
        [MaxLength(50)]
        public string GivenName { get; set; }       
        [MaxLength(50)]
        public string FamilyName { get; set; }
        [MaxLength(30)]
        public string PreferredName { get; set; }       
        [MaxLength(1)]
        public string Gender { get; set; }
        public DateTime? BirthDate { get; set; }
        public string IdentityID { get; set; } 
        
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string Pin { get; set; }

        [Required]
        [ForeignKey("Company")]
        public Guid CompanyID { get; set; }
        public Company Company { get; set; }
        
        /// <summary>
        /// Nullable, so a customer may have no NotificationConfig. CompanyID above is a
        /// non-nullable Guid marked Required, so every customer row carries a company key.
        /// </summary>
        [ForeignKey("NotificationConfig")]
        public Guid? NotificationConfigID { get; set; }
        
        public NotificationConfig NotificationConfig { get; set; }
        
        public string Notes { get; set; }
        public bool IsActive { get; set; }
        public virtual ICollection<CustomerAddress> CustomerAddresses { get; set; }
        public virtual ICollection<Order> Orders { get; set; } 
        public virtual ICollection<Reservation> Reservation { get; set; }
        public virtual ICollection<LoyaltyEnrollment> LoyaltyEnrollments { get; set; }
       
    }
}
