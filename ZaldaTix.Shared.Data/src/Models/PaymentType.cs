/*
 * A global lookup of payment methods with an int key set by the caller and the payment settings
 * tied to each.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Global)]
    public class PaymentType : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int PaymentTypeID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<PaymentSetting> paymentSettings { get; set; }
    }
}
