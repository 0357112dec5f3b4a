/*
 * Variant group with its options, modifiers linked to those options in flattened
 * LinkedModifierContract form, item-variant-group links, and a creation time.
 */
using System;
using System.Collections.Generic;
using AutoMapper;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    public class VariantGroupContract : VariantGroupBaseContract
    {
        public virtual List<VariantOptionContract> VariantOptions { get; set; }
        public virtual List<LinkedModifierContract> OptionModifiers { get; set; }
        public virtual ICollection<ItemVariantGroupContract> ItemVariantGroups { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
    }
}
