/*
 * Concrete void or comp reason contract that adds a VoidType enum value.
 */
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    public class VoidCompReasonContract : VoidCompReasonBaseContract
    {
        public VoidType VoidType { get; set; }
    }
}
