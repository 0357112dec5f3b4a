/*
 * Records one stock adjustment at a location: its required type, an optional note of up to 250
 * characters and the staff user who made it. The adjusted items are held as
 * InventoryAdjustmentLine rows that point back by InventoryAdjustmentID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class InventoryAdjustment : TenantSoftDeleteEntityBase      
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid InventoryAdjustmentID { get; set; } = Guid.NewGuid();

        [Required]
        public InventoryAdjustmentType InventoryAdjustmentType { get; set; }

        [MaxLength(250)]
        public string Note { get; set; }

        /// <summary>
        /// The attribute routes this key to ApplicationUser through the StaffMember navigation, not
        /// to a type named after the property.
        /// </summary>
        [ForeignKey("StaffMember")]
        public Guid StaffMemberID { get; set; }
        public ApplicationUser StaffMember { get; set; }
       
        public virtual ICollection<InventoryAdjustmentLine> InventoryAdjustmentLines { get; set; }
    }
}
