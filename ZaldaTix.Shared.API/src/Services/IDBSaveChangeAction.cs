namespace ZaldaTix.Shared.DataMessage
{
    /// <summary>
    /// Registered as a singleton by 007 ConfigServices; no caller names a member.
    /// </summary>
    public interface IDBSaveChangeAction
    {
    }
}
