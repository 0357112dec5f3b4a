using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// We have too many consequential calls in the POS, it's better to create a combined model
    /// and call only one API. Should be DEPRECATED after having new POS.
    /// </summary>
    public class POSCombinedModel
    {
        /// <summary>
        /// Everything the POS needs to load in one call. The lists are independent; links between
        /// products, modifiers, combos and menus are carried by IDs in the records.
        /// </summary>
        public List<ProductWithImageContract> Products { get; set; }
        public List<ModifierGroupContract> ModifierGroups { get; set; }
        public List<SubModifierGroupContract> SubModifierGroups { get; set; }
        public List<ModifierOptionContract> ModifierOptions { get; set; }
        public List<ItemModifierContract> ItemModifiers { get; set; }
        public List<ItemCategoryModifierContract> ItemCategoryModifiers { get; set; }
        public List<VariantOptionModifierContract> VariantOptionModifiers { get; set; }
        public List<ModifierOptionModifierContract> ModifierOptionModifiers { get; set; }
        public List<ComboChoiceContract> ComboChoices { get; set; }
        public List<MenuContract> Menus { get; set; }

        /// <summary>
        /// Discounts are sent with the catalog so the POS can apply them without another call.
        /// </summary>
        public List<DiscountContract> Discounts { get; set; }
    }
}
