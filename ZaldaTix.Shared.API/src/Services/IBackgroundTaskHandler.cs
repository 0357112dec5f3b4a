namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// Registered as a transient by ConfigServices; no caller names a member.
    /// </summary>
    public interface IBackgroundTaskHandler
    {
    }
}
