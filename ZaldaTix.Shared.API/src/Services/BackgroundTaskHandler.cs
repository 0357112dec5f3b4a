namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// The transient behind IBackgroundTaskHandler; it holds no state.
    /// </summary>
    public class BackgroundTaskHandler : IBackgroundTaskHandler
    {
    }
}
