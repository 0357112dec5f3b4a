/*
 * A join row that links a service charge setting to an order fulfillment type and is collected in
 * the setting's ServiceChargeOrderFulfillmentTypes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class ServiceChargeOrderFulfillmentType : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ServiceChargeOrderFulfillmentTypeID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ServiceChargeSettingID { get; set; }
        public ServiceChargeSetting ServiceChargeSetting { get; set; }
        /// <summary>
        /// An int that matches OrderFulfillmentType's key, with no navigation property here.
        /// </summary>
        [Required]
        public int OrderFulfillmentTypeID { get; set; }
    }
}
