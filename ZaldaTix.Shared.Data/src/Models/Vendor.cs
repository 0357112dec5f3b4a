/*
 * A supplier record with a name, email, phone, note and active flag, plus its addresses through
 * VendorAddress join rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class Vendor : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid VendorID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        /// <summary>
        /// Email and phone are plain strings with no validation attributes.
        /// </summary>
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Note { get; set; }
        public bool IsActive { get; set; }
        public virtual ICollection<VendorAddress> VendorAddresses { get; set; }
    }
}
