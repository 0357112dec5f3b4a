/*
 * A join row that links a vendor to an Address; VendorID is required, while AddressID is a plain
 * Guid with the Address navigation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class VendorAddress : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid VendorAddressID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid VendorID { get; set; }
        public Guid AddressID { get; set; }
        public Address Address { get; set; }
    }
}
