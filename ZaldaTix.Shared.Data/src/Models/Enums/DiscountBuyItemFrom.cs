/*
 * Category is 0 here, the reverse of the order in DiscountAppliesTo.
 */
namespace ZaldaTix.Shared.Data.Models.Enums
{
    public enum DiscountBuyItemFrom
    {
        Category,
        Item
    }
}
