/*
 * Item is 0 and is the default; ItemCategory is 1.
 */
namespace ZaldaTix.Shared.Data.Models.Enums
{
    public enum DiscountAppliesTo
    {
        Item,
        ItemCategory
    }
}
