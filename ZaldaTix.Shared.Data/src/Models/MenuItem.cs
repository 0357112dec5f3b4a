using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    /// <summary>
    /// Maps an <see cref="Item"/> to a <see cref="Menu"/> meaning a <see cref="Item"/> is
    /// only available for a <see cref="Menu"/> once it is mapped through this entity
    /// </summary>
    [DataScope(DataScope.Location)]
    public class MenuItem : TenantSoftDeleteEntityBase
    {
        /// <summary>
        /// Constructor for EF
        /// </summary>
        public MenuItem() { }

        /// <summary>
        /// Foreign key of the <see cref="Menu"/>
        /// </summary>
        public Guid MenuID { get; set; }

        /// <summary>
        /// EF Core binds this navigation to MenuID by name; renaming either side without updating
        /// the attribute breaks the relationship mapping.
        /// </summary>
        [ForeignKey("MenuID")]
        public Menu Menu { get; set; }

        /// <summary>
        /// Foreign key of the mapped <see cref="Item"/>
        /// </summary>
        public Guid ItemID { get; set; }

        /// <summary>
        /// Same pairing as Menu: the string must match the ItemID property name exactly.
        /// </summary>
        [ForeignKey("ItemID")]
        public Item Item { get; set; }

        /// <summary>
        /// Primary key of this entity
        /// </summary>
        [Required, Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)] // We are reassigning MenuItemID when syncing from cloud
        public Guid MenuItemID { get; set; } = Guid.NewGuid();
    }
}
