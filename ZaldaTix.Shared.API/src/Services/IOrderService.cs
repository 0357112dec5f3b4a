/*
 * Declares order processing, which takes a contract and a staff id and returns a string with an
 * optional Guid. It also reads one order by id and lists orders within a date range.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.API.Services
{
    public interface IOrderService
    {
        Task<Tuple<string, Guid?>> ProcessOrder(OrderContract contract, Guid staffId);

        Task<Order> GetOrder(Guid orderId);

        Task<List<OrderContract>> GetOrdersByDateRange(DateTimeOffset startDate, DateTimeOffset endDate);
    }
}
