/*
 * A global list of delivery methods. Each method has a required name, a key set on construction
 * and a flag marking internal methods, and DeliveryFulfillment refers to it by DeliveryMethodID.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Global)]
    public class DeliveryMethod : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid DeliveryMethodID { get; set; } = Guid.NewGuid();

        [Required]
        public string Name { get; set; }

        public bool IsInternal { get; set; }

    }
}
