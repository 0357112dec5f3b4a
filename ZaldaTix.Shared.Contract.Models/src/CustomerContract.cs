namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Concrete customer shape with no members of its own.
    /// </summary>
    public class CustomerContract : CustomerBaseContract
    {
    }
}
