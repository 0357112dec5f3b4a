using System;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Looks up the links of one kind between a modifier group and an item.
    /// </summary>
    public class SearchLinkedItemRequest
    {
        public Guid? LinkedItemID { get; set; }
        public Guid? ModifierGroupID { get; set; }
        public LinkedModifierType Type { get; set; }
    }
}
