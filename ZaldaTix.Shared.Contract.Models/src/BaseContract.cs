namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Common root of the contracts; it carries no members.
    /// </summary>
    public abstract class BaseContract
    {
    }
}
