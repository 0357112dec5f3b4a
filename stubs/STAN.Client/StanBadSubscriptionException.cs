// Stands in for STAN.Client's StanBadSubscriptionException (NATS Streaming client, not served here).
using System;

namespace STAN.Client
{
    public class StanBadSubscriptionException : Exception
    {
        public StanBadSubscriptionException(string message) : base(message)
        {
        }
    }
}
