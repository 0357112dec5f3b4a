/*
 * Logs one inventory count of an item at a location. It stores how the item was counted, the time
 * of the count, and up to two staff members who counted.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    public class InventoryHistory : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid InventoryHistoryID { get; set; } = Guid.NewGuid();

        [Required]
        [ForeignKey("Item")]
        public Guid ItemID { get; set; }
        public virtual Item Item { get; set; }
        
        [Required]
        public ItemCountMethod ItemCountMethod { get; set; }

        [Required]
        [ForeignKey("Location")]
        public Guid LocationID { get; set; }
        public Location Location { get; set; }

        public DateTime DateTime { get; set; }

        /// <summary>
        /// Both staff navigations target ApplicationUser and declare no key property, so EF
        /// convention supplies a separate foreign key for each.
        /// </summary>
        public ApplicationUser PrimaryCountStaffMember { get; set; }

        public ApplicationUser SecondaryCountStaffMember { get; set; }

    }
}
