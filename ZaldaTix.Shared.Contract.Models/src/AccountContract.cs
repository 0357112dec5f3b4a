namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Concrete account shape with no members of its own.
    /// </summary>
    public class AccountContract : AccountBaseContract
    {
    }
}
