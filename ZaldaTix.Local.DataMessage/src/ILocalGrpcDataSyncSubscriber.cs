/*
 * Declares a subscriber that is started with data-sync settings, a tenant identifier setting and a
 * cancellation token.
 */
using ZaldaTix.Local.Common;
using ZaldaTix.Shared.DataMessage;
using System.Threading;
using System.Threading.Tasks;

namespace ZaldaTix.Local.DataMessage
{
    public interface ILocalGrpcDataSyncSubscriber
    {
        Task StartAsync(DataSyncConfig dataSyncConfig, TenantIdentifierSetting tenantIdentifierSetting, CancellationToken cancellationToken);
    }
}
