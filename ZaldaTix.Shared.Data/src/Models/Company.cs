/*
 * Company-scoped entity with contact details and an optional Address. Its Guid key is set when the
 * object is constructed, and the database is told not to generate it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class Company : ShadowTenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid CompanyID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string RegistrationId { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Website { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Nullable, so a company can exist without an address. Address is the navigation this
        /// foreign key pairs with by EF naming convention.
        /// </summary>
        public Guid? AddressID { get; set; }
        public Address Address { get; set; }
        public string ImageURL { get; set; }
        public bool IsMultiLocations { get; set; }
        public bool IsTaxInclusive { get; set; }
    }
}
