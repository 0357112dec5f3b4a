namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Concrete address shape with no members of its own.
    /// </summary>
    public class AddressContract : AddressBaseContract
    {
    }
}
