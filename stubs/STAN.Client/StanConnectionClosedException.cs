// Stands in for STAN.Client's StanConnectionClosedException (NATS Streaming client, not served here).
namespace STAN.Client
{
    public class StanConnectionClosedException : StanConnectionException
    {
        public StanConnectionClosedException() : base("The connection is closed")
        {
        }
    }
}
