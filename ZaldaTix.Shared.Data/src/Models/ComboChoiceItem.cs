/*
 * Defines one selectable item inside a ComboChoice, linking the parent choice and the item
 * offered, with child records for its allowed variant options and per-location entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class ComboChoiceItem : TenantSoftDeleteEntityBase
    {
        [Key]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)]
        [Required]
        public Guid ComboChoiceItemID { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Both foreign keys are required, so an option cannot exist without its parent choice and
        /// its item.
        /// </summary>
        [Required]
        public Guid ComboChoiceID { get; set; }
        public ComboChoice ComboChoice { get; set; }
        [Required]
        public Guid ItemID { get; set; }
        public Item Item { get; set; }
        public virtual ICollection<ComboChoiceItemVariantOption> ComboChoiceItemVariantOptions { get; set; }
        public virtual ICollection<LocationComboChoiceItem> LocationComboChoiceItems { get; set; }
    }
}
