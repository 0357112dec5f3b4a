/*
 * Concrete inventory history contract that adds no members to its base.
 */
using ZaldaTix.Shared.Data.Models;


namespace ZaldaTix.Shared.Contract.Models
{
    public class InventoryHistoryContract : InventoryHistoryBaseContract
    {
    }
}
