/*
 * Default is 0, Buy is 1 and Get is 2, so zeroed fields read as Default.
 */
namespace ZaldaTix.Shared.Data.Models.Enums
{
    public enum DiscountComponentType
    {
        Default,
        Buy,
        Get
    }
}
