/*
 * An enumeration type with no named members, stored as int, defaulting to zero.
 */
namespace ZaldaTix.Shared.Data.Models.Enums
{
    public enum OrderStatus
    {
    }
}
