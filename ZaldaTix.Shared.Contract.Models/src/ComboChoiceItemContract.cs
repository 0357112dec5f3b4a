using System.Collections.Generic;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Combo choice item with its variant options.
    /// </summary>
    public class ComboChoiceItemContract : ComboChoiceItemBaseContract
    {
        public List<ComboChoiceItemVariantOptionContract> ComboChoiceItemVariantOptions { get; set; }
    }
}
