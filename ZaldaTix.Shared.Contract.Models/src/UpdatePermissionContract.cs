/*
 * One permission change: a module action ID and its IsAllow value.
 */
using System.ComponentModel.DataAnnotations;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    public class UpdatePermissionContract
    {
        public int ModuleActionId { get; set; }
        public IsAllow IsAllow { get; set; }
    }
}
