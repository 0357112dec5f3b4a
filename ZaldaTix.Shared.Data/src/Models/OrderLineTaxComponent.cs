using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    /// <summary>
    /// Implements TaxComponentEntity, so it can be handled by shared tax component code.
    /// </summary>
    [DataScope(DataScope.Location)]
    public class OrderLineTaxComponent : TenantEntityBase, TaxComponentEntity
    {
        /// <summary>
        /// The key is generated on the client and stays stable across sync.
        /// </summary>
        [Required, Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)] // We are reassigning OrderItemTaxComponentID when syncing from cloud
        public Guid OrderLineTaxComponentID { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Owning line; required.
        /// </summary>
        [Required]
        public Guid OrderLineID { get; set; }
        public OrderLine OrderLine { get; set; }
        /// <summary>
        /// Tax or tax component applied; required.
        /// </summary>
        [Required]
        public Guid TaxID { get; set; }
        /// <summary>
        /// Tax or TaxComponent (linked to OpenGroupTax)
        /// </summary>
        public Tax Tax { get; set; }

        /// <summary>
        /// Rate of this component; summing all components of a line gives OrderLine.TaxRate for
        /// combined taxes, for example 5 plus 7 gives 12.
        /// </summary>
        public decimal TaxRate { get; set; }
        /// <summary>
        /// Serving contribution to OpenOrderItem Tax
        /// </summary>
        public decimal TaxAmount { get; set; }

    }
}
