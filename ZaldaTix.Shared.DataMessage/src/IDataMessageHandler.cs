using System.Threading.Tasks;

namespace ZaldaTix.Shared.DataMessage
{
    public interface IDataMessageHandler<T>
    {
        /// <summary>
        /// True when the message is handled and may be acknowledged.
        /// </summary>
        Task<bool> Handler(string channelName, T data);
    }
}
