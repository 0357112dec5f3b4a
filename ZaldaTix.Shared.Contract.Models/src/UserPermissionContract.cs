/*
 * User permission contract with an added IsLocation flag.
 */
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{

    public class UserPermissionContract : UserPermissionBaseContract
    {
        public bool IsLocation { get; set; }
    }
}
