using System.Collections.Generic;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Modifier option with its location rows and the name and unit of its item.
    /// </summary>
    public class ModifierOptionContract : ModifierOptionBaseContract
    {
        public ModifierOptionType Type { get; set; }
        public ICollection<LocationModifierOptionContract> LocationModifierOptions { get; set; }
        public string ItemName { get; set; }
        public string UOM { get; set; }
    }
}
