using ZaldaTix.Shared.Contract.Models;

namespace ZaldaTix.Shared.Contract
{
    /// <summary>
    /// An online order arriving from the message queue; the local server only passes it on.
    /// </summary>
    public class OnlineOrder : OrderContract
    {
    }
}
