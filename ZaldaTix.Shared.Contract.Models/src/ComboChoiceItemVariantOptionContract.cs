namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Concrete combo choice item variant option shape with no members of its own.
    /// </summary>
    public class ComboChoiceItemVariantOptionContract : ComboChoiceItemVariantOptionBaseContract
    {
    }
}
