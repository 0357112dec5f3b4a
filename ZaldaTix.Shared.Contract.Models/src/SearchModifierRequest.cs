using System;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Filters modifier groups by what they are linked to; without both values every group is returned.
    /// </summary>
    public class SearchModifierRequest
    {
        public LinkedModifierType? FilterBy { get; set; }
        public Guid? Id { get; set; }
    }
}
