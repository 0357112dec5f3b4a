/*
 * Company-scoped link between an item and an OrderChannel. ItemID is a bare Guid with no
 * navigation, while OrderChannelID is an int key that has a navigation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class ItemOrderChannel : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ItemOrderChannelID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ItemID { get; set; }
        [Required]
        public int OrderChannelID { get; set; }
        public OrderChannel OrderChannel { get; set; }
    }
}
