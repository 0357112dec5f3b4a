namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Concrete item variant group shape with no members of its own.
    /// </summary>
    public class ItemVariantGroupContract : ItemVariantGroupBaseContract
    {
    }
}
