/*
 * Concrete role contract; it inherits every member and adds none.
 */
using ZaldaTix.Shared.Data.Models;


namespace ZaldaTix.Shared.Contract.Models
{
    public class ApplicationRoleContract : ApplicationRoleBaseContract
    {
    }
}
