/*
 * A log row that links an order by OrderID to a UserID; this class declares no status value of its
 * own.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class OrderPaymentStatusLog : TenantEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid OrderPaymentStatusLogID { get; set; } = Guid.NewGuid();
        /// <summary>
        /// [Required] on a Guid never fails validation, because Guid.Empty is not null.
        /// </summary>
        [Required]
        public Guid OrderID { get; set; }
        public Guid UserID { get; set; }
    }
}
