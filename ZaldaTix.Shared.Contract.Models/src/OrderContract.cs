/*
 * An order as exchanged through contracts: base order fields plus its lines, order and payment
 * status, applied discounts, a validation-skip flag and a PIN code; it also implements
 * IPermissionInheritableContract.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using AutoMapper;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    public class OrderContract : OrderBaseContract, IPermissionInheritableContract
    {
        public virtual ICollection<OrderLineContract> OrderLines { get; set; }
        public OrderStatus Status { get; set; }
        public PaymentStatus PaymentStatus { get; set; }
        public List<OrderDiscountModel> Discounts { get; set; }

        public bool SkipValidation { get; set; }

        public string PinCode { get; set; }
    }
}
