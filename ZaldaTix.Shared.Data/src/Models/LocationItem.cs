/*
 * Location-scoped settings for one Item: cost and price as decimals, optional Tax and
 * PreferedVendor links, float stock levels, and availability flags.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class LocationItem : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LocationItemID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ItemID { get; set; }
        public Item Item { get; set; }
        public decimal Cost { get; set; }
        public decimal Price { get; set; }
        public Guid? TaxID { get; set; }
        public Tax Tax { get; set; }
        /// <summary>
        /// A nullable bool, giving a third, unset state beside true and false.
        /// </summary>
        public bool? IsTaxInclusive { get; set; }
        public Guid? PreferedVendorID { get; set; }
        public Vendor PreferedVendor { get; set; }
        /// <summary>
        /// StockUnits and SafetyStockLevel are floats, so fractional quantities can be stored.
        /// </summary>
        public float StockUnits { get; set; }
        public float SafetyStockLevel { get; set; }
        public int ShelfLifeAlertDays { get; set; }
        public bool IsAvailableForSelection { get; set; }
        public bool IsAvailableInOnlineMenu { get; set; }
    }
}
