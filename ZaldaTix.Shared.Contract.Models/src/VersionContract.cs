/*
 * Concrete version contract that adds no members to VersionBaseContract.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public class VersionContract : VersionBaseContract
    {
    }
}
