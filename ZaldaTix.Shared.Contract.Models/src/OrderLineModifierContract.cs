/*
 * A modifier on an order line with its option type; SubModifiers nests the same type, forming a
 * tree.
 */
using System.Collections.Generic;
using AutoMapper;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    public class OrderLineModifierContract : OrderLineModifierBaseContract
    {
        public ModifierOptionType Type { get; set; }
        public ICollection<OrderLineModifierContract> SubModifiers { get; set; }
    }
}
