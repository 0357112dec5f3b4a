using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using ZaldaTix.Shared.Data.DataContexts;

namespace ZaldaTix.Shared.Data
{
    /// <summary>
    /// DI singleton that DefaultDbContext tells about each save of tenant rows: SavingChanges before the
    /// write, SavedChanges (not awaited) after it. Handlers of ChangesSaved hear the changes once saved.
    /// </summary>
    public class DbContextEventListener
    {
        private readonly ConcurrentDictionary<Guid, DataChanges> _pendingChanges = new ConcurrentDictionary<Guid, DataChanges>();

        public event Func<DataChanges, Task> ChangesSaved;

        public void SavingChanges(DataChanges dataChanges, DefaultDbContext dbContext)
        {
            if (dataChanges.Changes.Count > 0)
                _pendingChanges[dataChanges.SaveChangeID] = dataChanges;
        }

        public async Task SavedChanges(Guid saveChangeID)
        {
            if (!_pendingChanges.TryRemove(saveChangeID, out var dataChanges) || ChangesSaved == null) return;

            foreach (Func<DataChanges, Task> handler in ChangesSaved.GetInvocationList())
            {
                await handler(dataChanges);
            }
        }
    }
}
