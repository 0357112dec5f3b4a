namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Location price row of an item with its tax.
    /// </summary>
    public class LocationItemContract : LocationItemBaseContract
    {
        public TaxContract Tax { get; set; }
    }
}
