/*
 * Joins a Discount to an OrderChannel. The channel key is an int, unlike the Guid keys used by
 * most models in this namespace, so the column type must match OrderChannel's key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class DiscountOrderChannel : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid DiscountOrderChannelID { get; set; } = Guid.NewGuid();

        public Guid DiscountID { get; set; }
        public Discount Discount { get; set; }

        public int OrderChannelID { get; set; }
        public OrderChannel OrderChannel { get; set; }
    }
}
