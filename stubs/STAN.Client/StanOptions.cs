// Stands in for STAN.Client's StanOptions (NATS Streaming client, not served here).
using System;

namespace STAN.Client
{
    public class StanOptions
    {
        public string NatsURL { get; set; }
        /// <summary>Runs when the NATS connection closes without Close having been called (reconnecting failed).</summary>
        public EventHandler<StanConnLostHandlerArgs> ConnectionLostEventHandler { get; set; }

        public static StanOptions GetDefaultOptions()
        {
            return new StanOptions { NatsURL = "nats://127.0.0.1:4222" };
        }
    }
}
