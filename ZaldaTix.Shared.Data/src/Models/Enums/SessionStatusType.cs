/*
 * Open is 0 and is the default, Closed is 1 and Unknown is 2, so unset values read as Open.
 */
namespace ZaldaTix.Shared.Data.Models.Enums
{
    public enum SessionStatusType
    {
        Open,
        Closed,
        Unknown
    }
}
