/*
 * Concrete variant option modifier contract that adds no members to its base.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public class VariantOptionModifierContract : VariantOptionModifierBaseContract
    {
    }
}
