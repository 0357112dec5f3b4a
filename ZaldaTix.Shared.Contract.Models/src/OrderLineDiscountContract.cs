/*
 * Line-level discount: the base order-line-discount contract plus an OrderDiscountType value.
 */
using System.Linq.Expressions;
using AutoMapper;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    public class OrderLineDiscountContract : OrderLineDiscountBaseContract
    {
        public OrderDiscountType OrderDiscountType { get; set; }
    }
}
