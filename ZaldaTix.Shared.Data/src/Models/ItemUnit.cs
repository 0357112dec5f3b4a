/*
 * Company-scoped row with two Item references: a required owning ItemID and an optional
 * ElementItemID. It also holds a float Quantity and a free-text Note.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class ItemUnit : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ItemUnitID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ItemID { get; set; }
        public Item Item { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Nullable, so a row can carry no ComboChoiceType value at all.
        /// </summary>
        public ComboChoiceType? ComboChoiceType { get; set; }
        /// <summary>
        /// Nullable, so a row may have no element item; ElementItem is its navigation.
        /// </summary>
        public Guid? ElementItemID { get; set; }
        public Item ElementItem { get; set; }
        public float Quantity { get; set; }
        public string Note { get; set; }
    }
}
