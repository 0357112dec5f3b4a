/*
 * Concrete account type contract that adds nothing to the abstract base.
 */
using ZaldaTix.Shared.Data.Models;


namespace ZaldaTix.Shared.Contract.Models
{
    public class AccountTypeContract : AccountTypeBaseContract
    {
    }
}
