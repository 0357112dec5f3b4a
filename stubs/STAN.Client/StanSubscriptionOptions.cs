// Stands in for STAN.Client's StanSubscriptionOptions (NATS Streaming client, not served here).
namespace STAN.Client
{
    public class StanSubscriptionOptions
    {
        /// <summary>Kept for the caller; without a streaming server nothing is stored, so a durable does not outlive its subscription.</summary>
        public string DurableName { get; set; }
        public bool ManualAcks { get; set; }
        /// <summary>Milliseconds before an unacknowledged message is delivered again.</summary>
        public int AckWait { get; set; } = 30000;

        public static StanSubscriptionOptions GetDefaultOptions()
        {
            return new StanSubscriptionOptions();
        }

        /// <summary>Nothing is stored without a streaming server, so only messages published after Subscribe can arrive.</summary>
        public void DeliverAllAvailable()
        {
        }
    }
}
