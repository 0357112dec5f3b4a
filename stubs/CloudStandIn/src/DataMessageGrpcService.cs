// Stands in for the cloud server's gRPC DataMessageServiceGrpc service (001 DataMessageService.proto): it stores and
// acknowledges the changes a local server publishes, streams the changes queued for its location and answers the
// export-ready wait once an export of its location is built.
using System;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Newtonsoft.Json;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.DataMessage.Grpc;

namespace ZaldaTix.CloudStandIn
{
    public class DataMessageGrpcService : DataMessageServiceGrpc.DataMessageServiceGrpcBase
    {
        private readonly CloudStore _store;

        public DataMessageGrpcService(CloudStore store)
        {
            _store = store;
        }

        private static Guid LocationTenant(ServerCallContext context) => Guid.Parse(context.RequestHeaders.GetValue("location_tenant_identifier"));

        public override Task<Empty> Handshakes(Empty request, ServerCallContext context)
        {
            LocationTenant(context);
            return Task.FromResult(new Empty());
        }

        public override async Task SubscribeDataChangesStream(IAsyncStreamReader<DataSyncReply> requestStream, IServerStreamWriter<DataSyncRequest> responseStream, ServerCallContext context)
        {
            var queued = _store.QueuedFor(LocationTenant(context));
            var acknowledgements = Task.Run(async () =>
            {
                await foreach (var reply in requestStream.ReadAllAsync(context.CancellationToken))
                    if (reply.WellReceived)
                        _store.Acknowledged[Guid.Parse(reply.SaveChangeId)] = reply.AcknowledgedAt.ToDateTime();
            });
            try
            {
                await foreach (var dataChanges in queued.ReadAllAsync(context.CancellationToken))
                    await responseStream.WriteAsync(new DataSyncRequest { Data = JsonConvert.SerializeObject(dataChanges) });
            }
            catch (OperationCanceledException)
            {
                // The local server closed the stream.
            }
        }

        public override Task<PastDataChangesReply> RequestPastDataChanges(PastDataChangesRequest request, ServerCallContext context)
        {
            var queued = _store.QueuedFor(LocationTenant(context));
            return Task.FromResult(new PastDataChangesReply { NumberOfRecords = queued.Count });
        }

        public override Task<DataSyncReply> PublishDataChanges(DataSyncRequest request, ServerCallContext context)
        {
            return Task.FromResult(Store(request));
        }

        public override async Task PublishDataChangesStream(IAsyncStreamReader<DataSyncRequest> requestStream, IServerStreamWriter<DataSyncReply> responseStream, ServerCallContext context)
        {
            await foreach (var request in requestStream.ReadAllAsync(context.CancellationToken))
                await responseStream.WriteAsync(Store(request));
        }

        public override Task<DbExportReadyReply> SubscribeDbExportReady(Empty request, ServerCallContext context)
        {
            return _store.WaitExportReady(LocationTenant(context), context.CancellationToken);
        }

        private DataSyncReply Store(DataSyncRequest request)
        {
            var dataChanges = JsonConvert.DeserializeObject<DataChanges>(request.Data);
            _store.Published[dataChanges.SaveChangeID] = dataChanges;
            return new DataSyncReply
            {
                SaveChangeId = dataChanges.SaveChangeID.ToString(),
                AcknowledgedAt = Timestamp.FromDateTime(DateTime.UtcNow),
                WellReceived = true
            };
        }
    }
}
