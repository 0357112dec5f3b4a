/*
 * Contract for a publish/subscribe client with connection events and status, typed subscriptions
 * per subject, and publishing of objects or raw bytes.
 */
using System;
using System.Threading.Tasks;

namespace ZaldaTix.MessagingQueue
{
    public interface IMessageService : IDisposable
    {
        event Action OnConnectionLost;
        event Action OnConnectionRestored;
        bool IsConnected { get; }
        void Subscribe<T>(string subject, int ackWait, EventHandler<MessageHandlerArgs<T>> handler);
        void Unsubscribe(string subject);
        Task PublishAsync(string subject, object message);
        Task PublishAsync(string subject, byte[] message);
    }
}
