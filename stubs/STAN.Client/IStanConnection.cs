// Stands in for STAN.Client's IStanConnection (NATS Streaming client, not served here): the members StanMessageService calls.
using System;
using System.Threading.Tasks;
using NATS.Client;

namespace STAN.Client
{
    public interface IStanConnection : IDisposable
    {
        /// <summary>The underlying NATS connection; null once this connection is closed or lost.</summary>
        IConnection NATSConnection { get; }
        Task<string> PublishAsync(string subject, byte[] data);
        IStanSubscription Subscribe(string subject, string qgroup, StanSubscriptionOptions options, EventHandler<StanMsgHandlerArgs> handler);
        void Close();
    }
}
