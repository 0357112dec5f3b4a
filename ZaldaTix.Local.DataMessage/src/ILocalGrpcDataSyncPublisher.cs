/*
 * Declares the local gRPC publisher, extending IDataSyncPublisher with publishing a DataChanges
 * batch, publishing from the data-change cache, and starting.
 */
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.DataMessage;
using System.Threading;
using System.Threading.Tasks;

namespace ZaldaTix.Local.DataMessage
{
    public interface ILocalGrpcDataSyncPublisher : IDataSyncPublisher
    {
        Task PublishDataChanges(DataChanges dataChanges);
        Task PublishDataFromDataChangeCache(CancellationToken cancellationToken);
        Task StartAsync(CancellationToken cancellationToken);
    }
}
