using System.Collections.Generic;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Modifier group with its options, sub groups and the links that apply it.
    /// </summary>
    public class ModifierGroupContract : ModifierGroupBaseContract
    {
        public ModifierGroupOptionType OptionType { get; set; }
        public List<ModifierOptionContract> ModifierOptions { get; set; }
        public List<SubModifierGroupContract> SubGroups { get; set; }
        public List<LinkedModifierContract> ApplyToList { get; set; }
        public List<LinkedModifierContract> OptionModifiers { get; set; }
    }
}
