// Stands in for STAN.Client's streaming subscription (NATS Streaming client, not served here), over a NATS queue-group
// subscription. With ManualAcks a message not acknowledged within AckWait is handed to the handler again with Redelivered
// set, until it is acknowledged or the subscription ends. Sequence numbers count the messages this subscription received.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using NATS.Client;

namespace STAN.Client
{
    internal class StanSubscription : IStanSubscription
    {
        private readonly StanSubscriptionOptions _options;
        private readonly EventHandler<StanMsgHandlerArgs> _handler;
        private readonly ConcurrentDictionary<ulong, Timer> _unacked = new ConcurrentDictionary<ulong, Timer>();
        private IAsyncSubscription _natsSubscription;
        private long _lastSequence;
        private bool _closed;

        internal StanSubscription(StanSubscriptionOptions options, EventHandler<StanMsgHandlerArgs> handler)
        {
            _options = options;
            _handler = handler;
        }

        internal void Start(IAsyncSubscription natsSubscription)
        {
            _natsSubscription = natsSubscription;
        }

        internal void OnNatsMessage(object sender, MsgHandlerEventArgs e)
        {
            var timeStamp = DateTime.UtcNow;
            if (e.Message.HasHeaders && e.Message.Header[StanConnection.TimeStampHeader] is string ticks)
                timeStamp = new DateTime(long.Parse(ticks, CultureInfo.InvariantCulture), DateTimeKind.Utc);
            // Sequence counts only the messages this subscription has received, starting at 1. In
            // NATS Streaming the server numbers each message within its channel instead.
            var sequence = (ulong)Interlocked.Increment(ref _lastSequence);
            Deliver(new StanMsg(e.Message.Data, sequence, timeStamp, false, this));
        }

        private void Deliver(StanMsg msg)
        {
            if (_closed)
                return;
            if (_options.ManualAcks)
            {
                var redelivery = new Timer(_ => Deliver(new StanMsg(msg.Data, msg.Sequence, msg.TimeStamp, true, this)));
                _unacked.AddOrUpdate(msg.Sequence, redelivery, (key, old) => { old.Dispose(); return redelivery; });
                redelivery.Change(_options.AckWait, Timeout.Infinite);
            }
            _handler(this, new StanMsgHandlerArgs(msg));
        }

        internal void Ack(StanMsg msg)
        {
            if (!_options.ManualAcks)
                throw new StanBadSubscriptionException("Ack is only for subscriptions with ManualAcks");
            if (_unacked.TryRemove(msg.Sequence, out var redelivery))
                redelivery.Dispose();
        }

        public void Close()
        {
            if (_closed)
                throw new StanBadSubscriptionException("The subscription is closed");
            _closed = true;
            foreach (var redelivery in _unacked.Values)
                redelivery.Dispose();
            _unacked.Clear();
            try
            {
                _natsSubscription.Unsubscribe();
            }
            catch (NATSBadSubscriptionException ex)
            {
                throw new StanBadSubscriptionException(ex.Message);
            }
        }

        public void Unsubscribe()
        {
            // Here this does the same as Close. In STAN.Client, Unsubscribe on a durable
            // subscription also removes its state on the server, while Close keeps that state.
            Close();
        }
    }
}
