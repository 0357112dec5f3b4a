/*
 * Holds constants for log source names; here there is only the system source.
 */
namespace ZaldaTix.Shared.Logging
{
    public static class LogSource
    {
        public const string System = "System";
    }
}
