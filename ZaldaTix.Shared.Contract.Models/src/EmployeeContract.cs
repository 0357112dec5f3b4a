using ZaldaTix.Shared.Data.Models;


namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Concrete employee shape with no members of its own.
    /// </summary>
    public class EmployeeContract : EmployeeBaseContract
    {
    }
}
