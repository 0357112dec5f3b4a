using ZaldaTix.Shared.DataMessage;

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// The singleton behind IDBSaveChangeAction; it holds no state.
    /// </summary>
    public class DBSaveChangeAction : IDBSaveChangeAction
    {
    }
}
