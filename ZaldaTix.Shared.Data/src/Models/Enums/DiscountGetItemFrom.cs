/*
 * Category is 0, Item is 1 and Order is 2, so the first two match DiscountBuyItemFrom.
 */
namespace ZaldaTix.Shared.Data.Models.Enums
{
    public enum DiscountGetItemFrom
    {
        Category,
        Item,
        Order
    }
}
