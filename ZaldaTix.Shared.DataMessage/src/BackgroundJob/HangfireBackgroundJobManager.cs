using System.Threading.Tasks;
using Hangfire;

namespace ZaldaTix.Shared.BackgroundJob
{
    /// <summary>
    /// Queues jobs in Hangfire's storage; a Hangfire server creates TJob from the container and runs it.
    /// </summary>
    public class HangfireBackgroundJobManager : IBackgroundJobManager
    {
        private readonly IBackgroundJobClient _backgroundJobClient;

        public HangfireBackgroundJobManager(IBackgroundJobClient backgroundJobClient)
        {
            _backgroundJobClient = backgroundJobClient;
        }

        public Task EnqueueAsync<TJob, TArgs>(TArgs args) where TJob : IBackgroundJob<TArgs>
        {
            _backgroundJobClient.Enqueue<TJob>(job => job.ExecuteAsync(args));
            return Task.CompletedTask;
        }
    }
}
