/*
 * A log row that links an order by OrderID to a UserID, with the same fields as
 * OrderPaymentStatusLog.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class OrderStatusLog : TenantEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid OrderStatusLogID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid OrderID { get; set; }
        public Guid UserID { get; set; }
    }
}
