/*
 * Concrete form of the empty data change action contract, adding nothing.
 */
using ZaldaTix.Shared.Data.Models;


namespace ZaldaTix.Shared.Contract.Models
{
    public class DataChangeActionContract : DataChangeActionBaseContract
    {
    }
}
