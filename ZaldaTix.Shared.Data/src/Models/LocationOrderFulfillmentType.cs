/*
 * Location-scoped on/off switch for one order fulfillment type. Unlike the Guid keys elsewhere,
 * OrderFulfillmentTypeID is an int, and IsActive starts as false.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class LocationOrderFulfillmentType : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LocationOrderFulfillmentTypeID { get; set; } = Guid.NewGuid();
        [Required]
        public int OrderFulfillmentTypeID { get; set; }
        public bool IsActive { get; set; }
    }
}
