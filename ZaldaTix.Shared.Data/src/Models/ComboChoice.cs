/*
 * Defines a company-scoped choice group within a combo item: it belongs to one required Item, has
 * a display name of up to 60 characters, a choice type and a quantity, and lists the
 * ComboChoiceItem options that can fill it.
 */
using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class ComboChoice : TenantSoftDeleteEntityBase
    {
        #region Properties
        [Key]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)]
        [Required]
        public Guid ComboChoiceID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ItemID { get; set; }
        public Item Item { get; set; }
        [MaxLength(60)]
        public string DisplayName { get; set; }
        public ComboChoiceType Type { get; set; }
        public int Quantity { get; set; }
        public virtual ICollection<ComboChoiceItem> ComboChoiceItems { get; set; }
        #endregion
    }
}
