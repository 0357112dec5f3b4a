// Stands in for STAN.Client's StanMsg (NATS Streaming client, not served here). TimeStamp is the publish time (UTC).
using System;

namespace STAN.Client
{
    public class StanMsg
    {
        private readonly StanSubscription _subscription;

        internal StanMsg(byte[] data, ulong sequence, DateTime timeStamp, bool redelivered, StanSubscription subscription)
        {
            Data = data;
            Sequence = sequence;
            TimeStamp = timeStamp;
            Redelivered = redelivered;
            _subscription = subscription;
        }

        public byte[] Data { get; }
        public ulong Sequence { get; }
        public DateTime TimeStamp { get; }
        public bool Redelivered { get; }

        /// <summary>Stops further deliveries of this message.</summary>
        public void Ack()
        {
            _subscription.Ack(this);
        }
    }
}
