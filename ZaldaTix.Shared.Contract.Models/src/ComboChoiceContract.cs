using System.Collections.Generic;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Combo choice slot with its kind and items.
    /// </summary>
    public class ComboChoiceContract : ComboChoiceBaseContract
    {
        public ComboChoiceType Type { get; set; }
        public List<ComboChoiceItemContract> ComboChoiceItems { get; set; }
    }
}
