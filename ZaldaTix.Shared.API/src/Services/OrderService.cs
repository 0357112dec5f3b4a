/*
 * Prices, checks and saves sales orders built from an OrderContract, and reads them back.
 * ProcessOrder first checks PIN-based permissions for discounts or a service charge. It then maps
 * the contract to a new Order and calls the calculation service in a fixed order: subtotal, line
 * discounts, order discount, line subtotals, tax, and finally the service charge. A failed
 * validation returns an error string. Otherwise the order is numbered and saved under a static
 * lock.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZaldaTix.Shared.API.Utils;

namespace ZaldaTix.Shared.API.Services
{
    public class OrderService : IOrderService
    {
        DefaultDbContext db;
        IOrderValidator _orderValidator;
        IPermissionModule _permissionModule;
        IOrderCalculation _calculation;
        IOrderNumberGenerator _orderNumberGenerator;

        public OrderService(DefaultDbContext dbContext, IOrderValidator orderValidator, IPermissionModule permissionModule, IOrderCalculation orderCalculation, IOrderNumberGenerator orderNumberGenerator)
        {
            db = dbContext;
            _orderValidator = orderValidator;
            _permissionModule = permissionModule;
            _calculation = orderCalculation;
            _orderNumberGenerator = orderNumberGenerator;
        }

        public async Task<Tuple<string, Guid?>> ProcessOrder(OrderContract contract, Guid staffId)
        {
            // Check required permission
            var requiredPermission = new List<ModuleActionPermission>();
            // A permission is needed only when a discount is on the order or on any line.
            if (contract.Discounts.Count > 0 || contract.OrderLines.Any(l => l.Discounts.Count > 0))
            {
                requiredPermission.Add((ModuleActionPermission)"SALES|DISCOUNT");
            }
            if (contract.ServiceChargeRate > 0)
            {
                requiredPermission.Add((ModuleActionPermission)"SALES|SERVICE_CHARGE");
            }
            var permissionCheck = await _permissionModule.EnsureHasPermission(requiredPermission, contract.PinCode);
            if (!permissionCheck.Success)
            {
                // A missing permission throws, while a failed validation returns an error tuple.
                throw new RequiredPermissionException(requiredPermission);
            }
            // Create Order
            Order order = contract.MapToModel<Order>();
            order.OrderID = Guid.NewGuid();
            order.OrderDateTime = DateTimeOffset.Now;
            order.UserID = staffId;
            order.OrderChannelID = 1;
            order.CurrencyID = 2;
            // Awaited before any calculation call below.
            await _calculation.EnsureDataSourceReady();
            var lineTuples = _calculation.CreateOrderLineTuples(order, contract.OrderLines);
            // The subtotal is taken before any discount, so it holds the undiscounted line values.
            order.Subtotal = _calculation.CalculateOrderSubtotal(lineTuples.Select(t => t.Item1));
            // Apply Discounts
            lineTuples.ForEach(t => _calculation.ApplyLineDiscount(t.Item1, t.Item2.Discounts));
            // The order discount runs after the line discounts, so it sees lines that are already
            // discounted.
            _calculation.ApplyOrderDiscount(order, lineTuples.Select(t => t.Item1).ToList(), contract.Discounts);
            // Apply Tax
            _calculation.ApplyLineSubTotal(lineTuples.Select(t => t.Item1));
            lineTuples.ForEach(t => _calculation.ApplyLineTax(t.Item1));
            // The lines are attached only after tax, so FinalizeOrder and the validator see the
            // fully priced lines.
            order.OrderLines = lineTuples.Select(lt => lt.Item1).ToList();
            // Apply Service Charge
            await _calculation.FinalizeOrder(order, contract.ServiceChargeRate);
            // Validate final order
            if (!contract.SkipValidation && !_orderValidator.TryValidateOrder(order, contract, out string error))
            {
                // Nothing is saved, and the id is null.
                return new Tuple<string, Guid?>(error, null);
            }
            // Save Order
            lock (saveOrderLock)
            {
                // Numbering and saving happen inside one lock, one order at a time for all
                // instances in the process. SaveChanges is synchronous because await is not
                // allowed inside a lock.
                order.OrderNo = _orderNumberGenerator.GenerateOrderNo();
                db.Orders.Add(order);
                db.SaveChanges();
            }
            // Success is an empty error string with the new order id.
            return new Tuple<string, Guid?>(string.Empty, order.OrderID);
        }

        public Task<Order> GetOrder(Guid orderId)
        {
            // Returns null when no order matches.
            return db.Orders.Include(e => e.OrderLines)
                    .ThenInclude(e => e.Item)
                    .Include(e => e.OrderLines)
                    .ThenInclude(e => e.OrderLineModifiers)
                    .ThenInclude(e => e.ModifierOption)
                    .ThenInclude(e => e.Item)
                    .AsNoTracking()
                    .FirstOrDefaultAsync(e => e.OrderID == orderId);
        }

        public Task<List<OrderContract>> GetOrdersByDateRange(DateTimeOffset startDate, DateTimeOffset endDate)
        {
            // Filters on CreatedOn, not OrderDateTime, and includes both ends of the range.
            return db.Orders.Where(e => e.CreatedOn >= startDate && e.CreatedOn <= endDate)
                    .AsNoTracking()
                    .SelectTo<Order, OrderContract>()
                    .ToListAsync();
        }

        static object saveOrderLock = new object();
    }
}
