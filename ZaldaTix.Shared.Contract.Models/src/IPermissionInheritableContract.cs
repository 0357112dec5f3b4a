/*
 * Interface for contracts that expose a readable and writable PinCode string.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public interface IPermissionInheritableContract
    {
        string PinCode { get; set; }
    }
}
