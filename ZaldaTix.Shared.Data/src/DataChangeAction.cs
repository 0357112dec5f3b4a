/*
 * Kind of row change carried in DataChanges and its sync rows.
 */
namespace ZaldaTix.Shared.Data
{
    public enum DataChangeAction
    {
        Added,
        Modified,
        Deleted
    }
}
