// Stands in for STAN.Client's streaming connection (NATS Streaming client, not served here), over a NATS.Client connection.
// Messages go through nats-server; the publish time travels in a message header.
using System;
using System.Globalization;
using System.Threading.Tasks;
using NATS.Client;

namespace STAN.Client
{
    internal class StanConnection : IStanConnection
    {
        internal const string TimeStampHeader = "Stan-Timestamp";
        private readonly StanOptions _options;
        private IConnection _nc;
        private bool _closing;

        internal StanConnection(StanOptions options)
        {
            _options = options;
        }

        public IConnection NATSConnection => _nc;

        internal void Open(IConnection nc)
        {
            _nc = nc;
        }

        /// <summary>The NATS connection closed: by Close, or because it was lost for good (then the lost handler runs).</summary>
        internal void OnNatsClosed()
        {
            if (_closing)
                return;
            _nc = null;
            _options.ConnectionLostEventHandler?.Invoke(this, new StanConnLostHandlerArgs());
        }

        /// <summary>Completes once nats-server has the message; returns the message's id.</summary>
        public Task<string> PublishAsync(string subject, byte[] data)
        {
            var nc = _nc ?? throw new StanConnectionClosedException();
            return Task.Run(() =>
            {
                var header = new MsgHeader();
                header[TimeStampHeader] = DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
                nc.Publish(subject, header, data);
                nc.Flush();
                return Guid.NewGuid().ToString("N");
            });
        }

        public IStanSubscription Subscribe(string subject, string qgroup, StanSubscriptionOptions options, EventHandler<StanMsgHandlerArgs> handler)
        {
            var nc = _nc ?? throw new StanConnectionClosedException();
            var subscription = new StanSubscription(options, handler);
            subscription.Start(nc.SubscribeAsync(subject, qgroup, subscription.OnNatsMessage));
            // The server has the interest before this returns, so a publish right after reaches it.
            nc.Flush();
            return subscription;
        }

        public void Close()
        {
            var nc = _nc;
            if (nc == null)
                return;
            _closing = true;
            _nc = null;
            nc.Close();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
