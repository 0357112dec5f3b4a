/*
 * Normal is 0 and is the default; Before is 1.
 */
namespace ZaldaTix.Shared.Data.Models.Enums
{
    public enum TaxCalculationType
    {
        Normal,
        Before
    }
}
