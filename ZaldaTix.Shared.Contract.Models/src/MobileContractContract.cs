/*
 * Concrete, instantiable mobile contract that adds no members to its abstract base.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public class MobileContractContract : MobileContractBaseContract
    {

    }
}
