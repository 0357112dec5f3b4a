// Stands in for STAN.Client's StanConnLostHandlerArgs (NATS Streaming client, not served here).
using System;

namespace STAN.Client
{
    public class StanConnLostHandlerArgs : EventArgs
    {
        internal StanConnLostHandlerArgs(IStanConnection connection, Exception error)
        {
            Connection = connection;
            ConnectionException = error;
        }

        public IStanConnection Connection { get; }
        public Exception ConnectionException { get; }
    }
}
