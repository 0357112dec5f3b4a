/*
 * Exercises the messaging and data-sync paths end to end. A live NATS Streaming server is used to
 * check delivery, acknowledgement and redelivery. DataCompress and DatabaseResolver are checked on
 * password-zipped database exports, in both the current and the legacy cipher. A Vendor saved in
 * one PostgreSQL database is recorded, handed to a recording publisher, and applied to a second
 * database through DataSyncHandlerJob. The test then checks that the applied change raises no save
 * event of its own there.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ionic.Zip;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Xunit;
using ZaldaTix.Local.DataMessage;
using ZaldaTix.MessagingQueue;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.DataMessage;
using ZaldaTix.Shared.ImportExport;

namespace ZaldaTix.Tests
{
    /// <summary>Through the nats-server on port 4222 that .ci/run starts.</summary>
    public class MessagingTests
    {
        public class Order
        {
            public string Name { get; set; }
        }

        /// <summary>
        /// Every service gets a fresh random ClientID, so services opened by different tests never
        /// share a client identity on the cluster.
        /// </summary>
        private static StanMessageService NewService() => new StanMessageService(Options.Create(new StanConfiguration
        {
            NatsServerURL = "nats://127.0.0.1:4222", ClusterID = "test-cluster", ClientID = "t" + Guid.NewGuid().ToString("N"),
            DurableName = "durable", ReconnectInMillisecond = 1000
        }));

        /// <summary>
        /// TryTake blocks for up to 10 seconds, so it runs on a pool thread. A null result means
        /// nothing arrived in time, and the assertion fails.
        /// </summary>
        private static async Task<MessageHandlerArgs<Order>> Next(BlockingCollection<MessageHandlerArgs<Order>> received)
        {
            var taken = await Task.Run(() => received.TryTake(out var args, 10000) ? args : null);
            Assert.NotNull(taken);
            return taken;
        }

        [Fact]
        public async Task PublishedObject_ReachesSubscriber_AndAckedOneDoesNotComeAgain()
        {
            using var service = NewService();
            Assert.True(service.IsConnected);
            // A fresh subject per test keeps messages left over from earlier runs out of this
            // subscription.
            var subject = "orders." + Guid.NewGuid().ToString("N");
            var received = new BlockingCollection<MessageHandlerArgs<Order>>();
            // The handler queues the message and acknowledges it at once, so the server has no
            // reason to send it again.
            service.Subscribe<Order>(subject, 300, (s, e) => { received.Add(e); e.Acknowledge(); });

            await service.PublishAsync(subject, new Order { Name = "pizza" });

            var first = await Next(received);
            Assert.Equal("pizza", first.Data.Name);
            Assert.False(first.Redelivered);
            // A second of silence after the first delivery shows that the acknowledged message was
            // not redelivered.
            Assert.False(received.TryTake(out _, 1000));
        }

        [Fact]
        public async Task UnacknowledgedMessage_ComesAgainAfterAckWait()
        {
            using var service = NewService();
            var subject = "orders." + Guid.NewGuid().ToString("N");
            var received = new BlockingCollection<MessageHandlerArgs<Order>>();
            // This handler never acknowledges. Delivery of the same message therefore repeats
            // after the subscription's ack wait, which is what the next three assertions look for.
            service.Subscribe<Order>(subject, 300, (s, e) => received.Add(e));

            await service.PublishAsync(subject, new Order { Name = "soup" });

            var first = await Next(received);
            var again = await Next(received);
            Assert.True(again.Redelivered);
            // A redelivery keeps the original sequence number, which shows that it is the same
            // message and not a new publish.
            Assert.Equal(first.Sequence, again.Sequence);
            Assert.Equal("soup", again.Data.Name);
        }

        /// <summary>
        /// Writes a temp file with random content and zips it with the password. The checksum is
        /// taken from the raw file, not the zip, and the source is then deleted so that only the
        /// archive bytes remain.
        /// </summary>
        private static (byte[] zip, string checksum) MakeExport(string password)
        {
            var file = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N") + ".db");
            File.WriteAllText(file, "exported database " + Guid.NewGuid());
            var result = (DataCompress.CompressFile(file, password), Checksum.Get(file));
            File.Delete(file);
            return result;
        }

        /// <summary>
        /// The notice expires an hour from now and carries the checksum the resolver must match.
        /// </summary>
        private static DbExportReady Notice(string checksum) =>
            new DbExportReady(Guid.NewGuid(), new Uri("http://localhost/export.zip"), DateTime.UtcNow.AddHours(1), checksum);

        [Fact]
        public void DatabaseResolver_UnzipsWithPassword_AcceptsRightChecksum_DeletesFile()
        {
            var (zip, checksum) = MakeExport("pass-1");
            // The resolver extracts the archive with the password and compares the extracted file
            // with the notice's checksum.
            var resolver = new DatabaseResolver("pass-1", new MemoryStream(zip), Notice(checksum));
            Assert.True(resolver.IsValidData);
            Assert.True(File.Exists(resolver.DatabaseFullPath));
            resolver.DeleteDatabase();
            Assert.False(File.Exists(resolver.DatabaseFullPath));
            // New exports are written with WinZip AES-256 encryption on their entries.
            Assert.Equal(EncryptionAlgorithm.WinZipAes256, ZipFile.Read(new MemoryStream(zip))[0].Encryption);

            // An archive in the legacy zip cipher, as made before, still reads.
            using var legacy = new ZipFile { Password = "pass-1" };
            legacy.AddEntry("old.db", "old export");
            var stream = new MemoryStream();
            legacy.Save(stream);
            // Save leaves the stream at its end, so it is rewound before decompression reads it.
            stream.Position = 0;
            var folder = Path.Combine(Path.GetTempPath(), "legacy-" + Guid.NewGuid().ToString("N"));
            // DecompressFile returns the name of the extracted entry and writes it under the given
            // folder.
            Assert.Equal("old.db", DataCompress.DecompressFile(stream, "pass-1", folder));
            Assert.Equal("old export", File.ReadAllText(Path.Combine(folder, "old.db")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DatabaseResolver_RefusesWrongChecksum()
        {
            var (zip, _) = MakeExport("pass-2");
            // The archive is valid, but the notice carries a checksum that does not match the
            // extracted file.
            var resolver = new DatabaseResolver("pass-2", new MemoryStream(zip), Notice("0123456789abcdef0123456789abcdef"));
            Assert.False(resolver.IsValidData);
            // The extracted file is still deleted even though the data was refused.
            resolver.DeleteDatabase();
        }

        /// <summary>
        /// Stands in for the real publisher and only queues each DataChanges, so the test can wait
        /// on it.
        /// </summary>
        private class RecordingPublisher : IDataSyncPublisher
        {
            public readonly BlockingCollection<DataChanges> Published = new BlockingCollection<DataChanges>();
            public Task PublishDataChanges(DataChanges dataChanges) { Published.Add(dataChanges); return Task.CompletedTask; }
        }

        /// <summary>
        /// Every scope receives a PostgreSqlDbContext bound to the given database and listener, the
        /// same pairing the test's own contexts use.
        /// </summary>
        private static IServiceProvider Container(DbContextOptions<PostgreSqlDbContext> options, DbContextEventListener listener) =>
            new ServiceCollection().AddScoped<DefaultDbContext>(_ => new PostgreSqlDbContext(options, listener)).BuildServiceProvider();

        [Fact]
        public async Task LocalSave_IsRecordedAndPublished_AndAppliedElsewhereWithoutRepublishing()
        {
            var local = new DbContextOptionsBuilder<PostgreSqlDbContext>().UseNpgsql(TestDatabase.NewConnectionString("synca")).Options;
            var other = new DbContextOptionsBuilder<PostgreSqlDbContext>().UseNpgsql(TestDatabase.NewConnectionString("syncb")).Options;
            var listener = new DbContextEventListener();
            var otherListener = new DbContextEventListener();
            var republished = false;
            // Raised only if applying remote changes to the second database fires its save event,
            // which would mean a republish.
            otherListener.ChangesSaved += _ => { republished = true; return Task.CompletedTask; };
            var publisher = new RecordingPublisher();
            // The event handler listens to the local listener and sends every recorded save to the
            // recording publisher.
            using var eventHandler = new DBContextEventHandler(listener, publisher, Container(local, listener));
            var job = new DataSyncHandlerJob(new LocalDataSyncRequestHandler(Container(other, otherListener)));
            using var db = new PostgreSqlDbContext(local, listener);
            using var otherDb = new PostgreSqlDbContext(other, otherListener);
            try
            {
                db.Database.EnsureCreated();
                otherDb.Database.EnsureCreated();
                var vendor = new Vendor { VendorID = Guid.NewGuid(), Name = "first", Email = "v@example.com", IsActive = true };
                db.Vendors.Add(vendor);
                // One save at a time: each save is published without waiting, so two could arrive in either order.
                foreach (var expected in new[] { "first", "renamed" })
                {
                    vendor.Name = expected;
                    await db.SaveChangesAsync();
                    // Waits up to 10 seconds for this save's changes before the next save starts.
                    Assert.True(publisher.Published.TryTake(out var changes, 10000));
                    var status = await db.DataChangeSyncStatuses.AsNoTracking().SingleAsync(c => c.SaveChangeID == changes.SaveChangeID);
                    // A save made locally is recorded as neither from outside nor synced yet.
                    Assert.False(status.FromExternal || status.IsSyncd);
                    // The JSON round trip makes the job receive the changes as they would arrive
                    // over the wire, not as the same object.
                    await job.ExecuteAsync(JsonConvert.DeserializeObject<DataChanges>(JsonConvert.SerializeObject(changes)));
                    var copy = await otherDb.Vendors.AsNoTracking().SingleAsync(v => v.VendorID == vendor.VendorID);
                    Assert.Equal((expected, "v@example.com"), (copy.Name, copy.Email));
                }
                // The second database holds one external status per applied save: two in all.
                Assert.Equal(2, await otherDb.DataChangeSyncStatuses.CountAsync(c => c.FromExternal));
                Assert.False(republished);
            }
            finally
            {
                // Both test databases are dropped even when an assertion fails.
                db.Database.EnsureDeleted();
                otherDb.Database.EnsureDeleted();
            }
        }
    }
}
