using System;
using System.Threading.Tasks;
using ZaldaTix.Shared.BackgroundJob;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.DataMessage;

namespace ZaldaTix.Local.DataMessage
{
    /// <summary>
    /// The background job that applies one DataChanges received from the cloud. Throwing when the handler does
    /// not accept the changes lets Hangfire retry the job.
    /// </summary>
    public class DataSyncHandlerJob : IBackgroundJob<DataChanges>
    {
        private readonly IDataMessageHandler<DataChanges> _dataSyncHandler;

        public DataSyncHandlerJob(IDataMessageHandler<DataChanges> dataSyncHandler)
        {
            _dataSyncHandler = dataSyncHandler;
        }

        public async Task ExecuteAsync(DataChanges args)
        {
            if (!await _dataSyncHandler.Handler(null, args))
                throw new InvalidOperationException($"Data changes {args.SaveChangeID} were not applied");
        }
    }
}
