// Stands in for STAN.Client's IStanSubscription (NATS Streaming client, not served here).
namespace STAN.Client
{
    public interface IStanSubscription
    {
        /// <summary>Stops delivery (a durable would keep its place).</summary>
        void Close();
        /// <summary>Stops delivery and drops the interest.</summary>
        void Unsubscribe();
    }
}
