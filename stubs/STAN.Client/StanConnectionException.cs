// Stands in for STAN.Client's StanConnectionException (NATS Streaming client, not served here).
using System;

namespace STAN.Client
{
    public class StanConnectionException : Exception
    {
        public StanConnectionException(string message) : base(message)
        {
        }

        public StanConnectionException(Exception inner) : base("Could not connect to the NATS server", inner)
        {
        }
    }
}
