/*
 * Routes kitchen orders to connected kitchen monitors over SignalR. Hub calls register and release
 * connections per monitor. NotifyOrder turns an order into a KitchenOrder with item names read
 * from the database and queues it, and TrySendNotify drains the queue across monitors in rotation
 * whenever an order arrives or a monitor gains a connection. Orders placed while no monitor is
 * connected wait in the queue until one acquires, and database work runs in a fresh DI scope per
 * call, outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ZaldaTix.Shared.API.SignalR;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.API.Providers
{
    /// <summary>
    /// Keeps in-memory state across calls: monitor to connections, pending orders, and monitor
    /// round-robin order. The instance is shared, so every use of the collections holds syncRoot.
    /// </summary>
    public class KitchenMonitorProvider : IKitchenMonitorProvider
    {
        private IHubContext<KitchenMonitorHub, IKitchenMonitorClient> _hubContext;
        private IServiceProvider _serviceProvider;
        /// <summary>
        /// Each monitor id maps to the connection ids showing it; a monitor stays in this map and
        /// in clientQueue only while its list is non-empty.
        /// </summary>
        private Dictionary<Guid, List<string>> connectionClientIdPairs = new Dictionary<Guid, List<string>>();
        private Queue<KitchenOrder> orderQueue = new Queue<KitchenOrder>();
        private List<Guid> clientQueue = new List<Guid>();
        private object syncRoot = new object();

        public KitchenMonitorProvider(IHubContext<KitchenMonitorHub, IKitchenMonitorClient> hubContext, IServiceProvider serviceProvider)
        {
            _hubContext = hubContext;
            _serviceProvider = serviceProvider;
        }

        public void NotifyOrder(Order order) {
            using (var scope = _serviceProvider.CreateScope()) {
                var dataContext = scope.ServiceProvider.GetRequiredService<DefaultDbContext>();
                // Every item name is loaded by ItemID; an order line whose ItemID is missing makes
                // the lookup below throw KeyNotFoundException, and nothing is queued.
                var items  = dataContext.Items.AsNoTracking().ToDictionary(i => i.ItemID, i => i.Name);

                var orderItems = order.OrderLines.Select(o => 
                    new KitchenOrderItem {
                        ItemId = o.ItemID,
                        Name = items[o.ItemID],
                        Amount = o.OrderQuantity,
                        Note = o.Note
                    }).ToList() ;

                lock (syncRoot) {
                    orderQueue.Enqueue(new KitchenOrder { 
                        OrderNo = order.OrderNo,
                        Items = orderItems,
                        FulfillmentTypeId = order.OrderFulfillmentTypeID,
                    });
                }
            }
            
            // Called after the lock is released; TrySendNotify takes it again itself.
            TrySendNotify();
        }

        public void ReleaseMonitor(string connectionId)
        {
            lock (syncRoot) {
                Guid foundMonitorGuid = Guid.Empty;
                // A connection belongs to at most one monitor because TryAqquireMonitor releases
                // it first; an unknown connection id leaves everything unchanged.
                foreach (var pair in connectionClientIdPairs) {
                    if (pair.Value.Contains(connectionId)) {
                        foundMonitorGuid = pair.Key;
                    }
                }
                if (foundMonitorGuid != Guid.Empty) {
                    connectionClientIdPairs[foundMonitorGuid].Remove(connectionId);
                    if (connectionClientIdPairs[foundMonitorGuid].Count == 0) {
                        // When the last connection leaves, the monitor drops out of the rotation,
                        // so orders are no longer dealt to it.
                        connectionClientIdPairs.Remove(foundMonitorGuid);
                        clientQueue.Remove(foundMonitorGuid);
                    }
                }
            }
        }

        public async Task<bool> TryAqquireMonitor(Guid monitorId, string connectionId) {
            using (var scope = _serviceProvider.CreateScope()) {
                var dataContext = scope.ServiceProvider.GetRequiredService<DefaultDbContext>();
                // Only clients of type VD count as monitors; the check awaits the database, so it
                // runs before the lock, which cannot be held across an await.
                var validMonitor = await dataContext.Clients.AnyAsync(c => c.ClientID == monitorId && c.Type == ClientType.VD);
                if (!validMonitor) { return false; }
            }

            lock (syncRoot) {
                // Monitor locks are reentrant, so ReleaseMonitor can lock again here; this moves a
                // connection that already showed another monitor.
                ReleaseMonitor(connectionId);
                if (!connectionClientIdPairs.ContainsKey(monitorId)) {
                    connectionClientIdPairs.Add(monitorId, new List<string>());
                    // A newly seen monitor joins the back of the rotation, and the send below
                    // delivers any orders waiting for a monitor.
                    clientQueue.Add(monitorId);
                }
                connectionClientIdPairs[monitorId].Add(connectionId);
                TrySendNotify();
            }
            return true;
        }

        private void TrySendNotify() {
            // While a monitor and an order are waiting, takes the first monitor, sends it the oldest
            // order on all its connections, then moves it to the back. Example: monitors A,B and
            // orders 1,2,3 give 1 to A, 2 to B and 3 to A.
            lock (syncRoot) {
                while (clientQueue.Count > 0 && orderQueue.Count > 0) {
                    Guid selectedClientId = clientQueue.First();
                    clientQueue.RemoveAt(0);
                    var orderData = orderQueue.Dequeue();
                    foreach(var connection in connectionClientIdPairs[selectedClientId]) {
                        _hubContext.Clients.Client(connection).ReceiveOrder(orderData);
                    }
                    clientQueue.Add(selectedClientId);
                }
            }
        }

        public async Task<List<MonitorStatus>> GetAvailableMonitors() {
            using (var scope = _serviceProvider.CreateScope()) {
                var dataContext = scope.ServiceProvider.GetRequiredService<DefaultDbContext>();
                return (await dataContext.Clients.Where(c => c.Type == ClientType.VD).ToListAsync())
                    .Select(c => {
                        // The lock covers each read of the connection map, and ToList hands out a
                        // copy, so callers never see later changes.
                        lock (syncRoot) {
                            int activeClient = 0;
                            if (connectionClientIdPairs.ContainsKey(c.ClientID)) {
                                activeClient = connectionClientIdPairs[c.ClientID].Count;
                            }
                            return new MonitorStatus {
                                Id = c.ClientID,
                                Name = c.Name,
                                ActiveClientNumber = activeClient,
                                Sessions = activeClient > 0 ? connectionClientIdPairs[c.ClientID].ToList() : new List<string>()
                            };
                        }
                    }).ToList();
            }
        }
        
    }
}
