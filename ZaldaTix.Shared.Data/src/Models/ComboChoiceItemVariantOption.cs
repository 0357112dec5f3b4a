/*
 * Defines which variant option a combo choice item allows, joining a ComboChoiceItem to a
 * VariantOption by required keys, with a default-option flag and per-location child records.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class ComboChoiceItemVariantOption : TenantSoftDeleteEntityBase
    {
        [Key]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)]
        [Required]
        public Guid ComboChoiceItemVariantOptionID { get; set; } = Guid.NewGuid();

        [Required]
        public Guid ComboChoiceItemID { get; set; }

        public ComboChoiceItem ComboChoiceItem { get; set; }

        [Required]
        public Guid VariantOptionID { get; set; }

        public VariantOption VariantOption { get; set; }

        /// <summary>
        /// Marks the option preselected for this choice item; the model itself does not limit how
        /// many rows set it.
        /// </summary>
        public bool IsDefaultOption { get; set; }

        public virtual ICollection<LocationComboChoiceItemVariantOption> LocationComboChoiceItemVariantOptions { get; set; }
    }
}
