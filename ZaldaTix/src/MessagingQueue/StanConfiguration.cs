/*
 * Bound settings: server URL, cluster and client IDs, durable subscription name and reconnect
 * interval.
 */
namespace ZaldaTix.MessagingQueue
{
    public class StanConfiguration
    {
        public string NatsServerURL { get; set; }
        public string DurableName { get; set; }
        public string ClusterID { get; set; }
        public string ClientID { get; set; }
        public int ReconnectInMillisecond { get; set; }
    }
}
