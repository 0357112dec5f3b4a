using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.DataMessage
{
    /// <summary>
    /// Hears every save of tenant rows: records each change as a DataChangeSyncStatus row (not yet synced), then
    /// hands the changes to the publisher, which marks the rows synced once the cloud has them.
    /// </summary>
    public class DBContextEventHandler : IDisposable
    {
        private readonly DbContextEventListener _dbContextEventListener;
        private readonly IDataSyncPublisher _dataSyncPublisher;
        private readonly IServiceProvider _serviceProvider;

        public DBContextEventHandler(DbContextEventListener dbContextEventListener, IDataSyncPublisher dataSyncPublisher, IServiceProvider serviceProvider)
        {
            _dbContextEventListener = dbContextEventListener;
            _dataSyncPublisher = dataSyncPublisher;
            _serviceProvider = serviceProvider;
            _dbContextEventListener.ChangesSaved += OnChangesSaved;
        }

        private async Task OnChangesSaved(DataChanges dataChanges)
        {
            using (var scope = _serviceProvider.CreateScope())
            {
                var dbContext = scope.ServiceProvider.GetRequiredService<DefaultDbContext>();
                foreach (var change in dataChanges.Changes)
                {
                    dbContext.DataChangeSyncStatuses.Add(new DataChangeSyncStatus
                    {
                        SaveChangeID = dataChanges.SaveChangeID,
                        SavedAt = dataChanges.SavedAt,
                        EntityKeys = change.EntityKeys,
                        EntityName = change.EntityName,
                        Action = change.Action,
                        ModifiedProperties = change.ModifiedProperties,
                        ChangedBy = dataChanges.ChangedBy,
                        ChangeMadeByLocationTenantIdentifierID = dataChanges.LocationTenantIdentifierID
                    });
                }
                // Not reported again: these rows are the record of the save being reported.
                await dbContext.SaveChangesAsyncWithoutDataSync();
            }
            await _dataSyncPublisher.PublishDataChanges(dataChanges);
        }

        public void Dispose()
        {
            _dbContextEventListener.ChangesSaved -= OnChangesSaved;
        }
    }
}
