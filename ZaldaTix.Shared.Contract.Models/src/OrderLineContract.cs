/*
 * An order line with its status, used modifiers keyed by string to ID arrays, nested combo lines
 * of the same type, chosen variant option IDs, an optional combo choice and discounts.
 */
using System;
using System.Collections.Generic;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    public class OrderLineContract : OrderLineBaseContract
    {
        public Dictionary<string, Guid[]> UsedModifiers { get; set; }
        public OrderLineStatus Status { get; set; }
        public ICollection<OrderLineContract> ComboLineItems { get; set; }
        public ICollection<Guid> OrderLineVariantOptionIds { get; set; }
        public Guid? ComboChoiceId { get; set; }
        public List<OrderDiscountModel> Discounts { get; set; }
    }
}
