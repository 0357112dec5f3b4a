/*
 * Variant groups and their options as the POS receives them. Each option carries its group's ID,
 * availability and a sort number, and each group holds its options and a creation time.
 */
using System;
using System.Collections.Generic;

namespace ZaldaTix.Shared.Contract.Models
{
    public class POSVariantGroup
    {
        public Guid VariantGroupId { get; set; }
        public String Name { get; set; }
        public int SortNumber { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public List<POSVariantOption> VariantOptions { get; set; }
    }

    public class POSVariantOption
    {
        public Guid VariantOptionId { get; set; }
        public string Name { get; set; }
        public bool IsAvailable { get; set; }
        public Guid VariantGroupId { get; set; }
        public int SortNumber { get; set; }
    }
}
