using System.Threading.Tasks;

namespace ZaldaTix.Shared.BackgroundJob
{
    public interface IBackgroundJobManager
    {
        /// <summary>
        /// Queues TJob to run later with args (which must survive JSON serialization).
        /// </summary>
        Task EnqueueAsync<TJob, TArgs>(TArgs args) where TJob : IBackgroundJob<TArgs>;
    }
}
