// Stands in for STAN.Client's StanMsgHandlerArgs (NATS Streaming client, not served here).
using System;

namespace STAN.Client
{
    public class StanMsgHandlerArgs : EventArgs
    {
        internal StanMsgHandlerArgs(StanMsg message)
        {
            Message = message;
        }

        public StanMsg Message { get; }
    }
}
