/*
 * Declares kitchen monitor handling. A connection id claims a monitor id through an async attempt
 * that reports success, NotifyOrder passes an order on, claims are released by connection id, and
 * monitor statuses can be listed.
 */
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Providers
{
    public interface IKitchenMonitorProvider
    { 
        Task<bool> TryAqquireMonitor(Guid monitorId, string connectionId);
        void NotifyOrder(Order order);  
        void ReleaseMonitor(string connectionId);
        Task<List<MonitorStatus>> GetAvailableMonitors();  
    }
}
