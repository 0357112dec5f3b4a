// Stands in for STAN.Client's StanConnLostHandlerArgs (NATS Streaming client, not served here).
using System;

namespace STAN.Client
{
    public class StanConnLostHandlerArgs : EventArgs
    {
        internal StanConnLostHandlerArgs(Exception error)
        {
            ConnectionException = error;
        }

        public Exception ConnectionException { get; }
    }
}
