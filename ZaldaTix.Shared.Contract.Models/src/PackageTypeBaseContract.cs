/*
 * Abstract package type contract that adds nothing to the members of BaseContract.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class PackageTypeBaseContract : BaseContract
    {
    }
}
