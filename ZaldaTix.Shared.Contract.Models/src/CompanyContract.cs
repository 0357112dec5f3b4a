namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Company with its address.
    /// </summary>
    public class CompanyContract : CompanyBaseContract
    {
        public AddressContract Address { get; set; }
    }
}
