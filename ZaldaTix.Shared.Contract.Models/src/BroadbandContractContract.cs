/*
 * Concrete, instantiable broadband contract that adds no members to its abstract base.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public class BroadbandContractContract : BroadbandContractBaseContract
    {

    }
}
