/*
 * Records one tax applied to an order's service charge, naming the tax, the rate used and the
 * resulting amount, and implements TaxComponentEntity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class OrderServiceChargeTaxComponent : TenantEntityBase, TaxComponentEntity
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid OrderServiceChargeTaxComponentID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid OrderID { get; set; }
        [Required]
        public Guid TaxID { get; set; }
        /// <summary>
        /// Rate and amount are stored side by side; this class does not derive one from the other.
        /// </summary>
        public decimal TaxRate { get; set; }
        public decimal TaxAmount { get; set; }
    }
}
