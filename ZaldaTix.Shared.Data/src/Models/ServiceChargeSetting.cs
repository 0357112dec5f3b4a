/*
 * Service charge rules for one location: whether the charge is added automatically, whether comps
 * are included, whether it is computed after discount, the minimum guest count, the default rate,
 * an optional tax and the linked fulfillment types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class ServiceChargeSetting : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ServiceChargeSettingID { get; set; } = Guid.NewGuid();
        public bool IsAutomaticServiceChargeEnabled { get; set; }
        public bool IsIncludeComp { get; set; }
        public bool IsCalculateAfterDiscount { get; set; }
        public int MinGuestCount { get; set; }
        public double DefaultRate { get; set; }
        public Guid? TaxID { get; set; }
        public virtual ICollection<ServiceChargeOrderFulfillmentType> ServiceChargeOrderFulfillmentTypes { get; set; }
    }
}
