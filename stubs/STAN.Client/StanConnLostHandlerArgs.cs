// Stands in for STAN.Client's StanConnLostHandlerArgs (NATS Streaming client, not served here).
using System;

namespace STAN.Client
{
    public class StanConnLostHandlerArgs : EventArgs
    {
    }
}
