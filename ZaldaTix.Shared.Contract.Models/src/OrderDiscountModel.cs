/*
 * One discount on an order or a line: its type, value and amount, whether the value is a
 * percentage, and an optional Discount reference.
 */
using System;
using System.Linq.Expressions;
using AutoMapper;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    public class OrderDiscountModel
    {
        public OrderDiscountType DiscountType { get; set; }
        public bool IsPercentage { get; set; }
        public decimal DiscountValue { get; set; }
        public Guid? DiscountID { get; set; }
        public decimal DiscountAmount{ get; set; }
    }
}
