/*
 * Time clock setting plus the role contracts attached to it.
 */
using System.Collections.Generic;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    public class TimeClockSettingContract: TimeClockSettingBaseContract
    {
        public List<ApplicationRoleContract> RoleContracts { get; set; }
    }
}
