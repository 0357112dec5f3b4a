/*
 * Declares a subscriber for database-export-ready messages that is started with its configuration,
 * a tenant identifier setting and a cancellation token.
 */
using ZaldaTix.Local.Common;
using ZaldaTix.MessagingQueue;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.DataMessage;
using System.Threading;
using System.Threading.Tasks;

namespace ZaldaTix.Local.DataMessage
{
    public interface ILocalGrpcDbExportReadySubscriber
    {

        Task StartAsync(DbExportReadyConfiguration dbExportReadyConfiguration, TenantIdentifierSetting tenantIdentifierSetting, CancellationToken cancellationToken);
    }
}
