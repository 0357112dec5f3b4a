// Stands in for the cloud server's message store: the database exports waiting to be downloaded, the export-ready
// notices waited for by the local servers, the data changes they published and the changes queued for each location.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.DataMessage.Grpc;

namespace ZaldaTix.CloudStandIn
{
    public class CloudStore
    {
        private readonly ConcurrentDictionary<Guid, byte[]> _exports = new ConcurrentDictionary<Guid, byte[]>();
        private readonly ConcurrentDictionary<Guid, TaskCompletionSource<DbExportReadyReply>> _exportReady = new ConcurrentDictionary<Guid, TaskCompletionSource<DbExportReadyReply>>();
        private readonly ConcurrentDictionary<Guid, Channel<DataChanges>> _queued = new ConcurrentDictionary<Guid, Channel<DataChanges>>();

        /// <summary>Data changes published by the local servers, by SaveChangeID.</summary>
        public ConcurrentDictionary<Guid, DataChanges> Published { get; } = new ConcurrentDictionary<Guid, DataChanges>();

        /// <summary>Queued changes the local servers acknowledged, by SaveChangeID.</summary>
        public ConcurrentDictionary<Guid, DateTime> Acknowledged { get; } = new ConcurrentDictionary<Guid, DateTime>();

        public Guid AddExport(byte[] zip)
        {
            var exportID = Guid.NewGuid();
            _exports[exportID] = zip;
            return exportID;
        }

        public byte[] GetExport(Guid exportID) => _exports.TryGetValue(exportID, out var zip) ? zip : null;

        public void ExportReady(Guid locationTenantID, DbExportReadyReply reply)
        {
            if (!Waiter(locationTenantID).TrySetResult(reply))
            {
                var ready = new TaskCompletionSource<DbExportReadyReply>();
                ready.SetResult(reply);
                _exportReady[locationTenantID] = ready;
            }
        }

        /// <summary>Answers once an export of the location is ready (at once when one is already waiting).</summary>
        public async Task<DbExportReadyReply> WaitExportReady(Guid locationTenantID, CancellationToken cancellationToken)
        {
            var reply = await Waiter(locationTenantID).Task.WaitAsync(cancellationToken);
            _exportReady.TryRemove(locationTenantID, out _);
            return reply;
        }

        public void Queue(Guid locationTenantID, DataChanges dataChanges) => Queued(locationTenantID).Writer.TryWrite(dataChanges);

        public ChannelReader<DataChanges> QueuedFor(Guid locationTenantID) => Queued(locationTenantID).Reader;

        private TaskCompletionSource<DbExportReadyReply> Waiter(Guid locationTenantID) =>
            _exportReady.GetOrAdd(locationTenantID, _ => new TaskCompletionSource<DbExportReadyReply>(TaskCreationOptions.RunContinuationsAsynchronously));

        private Channel<DataChanges> Queued(Guid locationTenantID) => _queued.GetOrAdd(locationTenantID, _ => Channel.CreateUnbounded<DataChanges>());
    }
}
