using System.Threading.Tasks;

namespace ZaldaTix.Shared.BackgroundJob
{
    /// <summary>
    /// A job that IBackgroundJobManager queues with its argument.
    /// </summary>
    public interface IBackgroundJob<TArgs>
    {
        Task ExecuteAsync(TArgs args);
    }
}
