/*
 * Sends one set of data changes asynchronously so they can be synced.
 */
using System.Threading.Tasks;
using ZaldaTix.Shared.Data;

namespace ZaldaTix.Shared.DataMessage
{
    public interface IDataSyncPublisher
    {
        Task PublishDataChanges(DataChanges dataChanges);
    }
}
