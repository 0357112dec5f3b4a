/*
 * Abstract contract that declares no members of its own beyond BaseContract.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class DataChangeActionBaseContract : BaseContract
    {
    }
}
