/*
 * Concrete package type contract; it and its base are empty, so BaseContract supplies every
 * member.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public class PackageTypeContract : PackageTypeBaseContract
    {
    }
}
