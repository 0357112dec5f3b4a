namespace ZaldaTix.Shared.DataMessage
{
    /// <summary>
    /// Registered as a singleton by ConfigServices; no caller names a member.
    /// </summary>
    public interface IDBSaveChangeAction
    {
    }
}
