namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Location with its address.
    /// </summary>
    public class LocationContract : LocationBaseContract
    {
        public AddressContract Address { get; set; }
    }
}
