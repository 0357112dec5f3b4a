/*
 * Paid is set to 1, so the default value of zero has no name.
 */
namespace ZaldaTix.Shared.Data.Models.Enums
{
    public enum PaymentStatus
    {
        Paid = 1
    }
}
