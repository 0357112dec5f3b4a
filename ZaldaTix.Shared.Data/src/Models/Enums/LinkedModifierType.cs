namespace ZaldaTix.Shared.Data.Models.Enums
{
    /// <summary>
    /// Category, Variant and Modifier are other names for ItemCategory, VariantOption and ModifierOption.
    /// </summary>
    public enum LinkedModifierType
    {
        Item,
        ItemCategory,
        VariantOption,
        ModifierOption,
        Category = ItemCategory,
        Variant = VariantOption,
        Modifier = ModifierOption
    }
}
