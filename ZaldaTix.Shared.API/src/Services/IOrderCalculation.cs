/*
 * Declares the pieces of order pricing. They build lines from contracts, apply line discounts,
 * order discounts, line subtotals and line tax, sum an order subtotal, and finalize an order with
 * a service charge rate.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.API.Services
{
    public interface IOrderCalculation
    {
        /// <summary>
        /// Returns pairs of an OrderLine and an OrderLineContract, built for the given order.
        /// </summary>
        List<Tuple<OrderLine, OrderLineContract>> CreateOrderLineTuples(Order order, IEnumerable<OrderLineContract> orderLines);
        void ApplyLineDiscount(OrderLine line, IEnumerable<OrderDiscountModel> orderLineDiscounts);
        void ApplyOrderDiscount(Order order, IEnumerable<OrderLine> lines, IEnumerable<OrderDiscountModel> discounts);
        /// <summary>
        /// The only member returning a value: a decimal computed from the given lines.
        /// </summary>
        decimal CalculateOrderSubtotal(IEnumerable<OrderLine> lines);
        void ApplyLineSubTotal(IEnumerable<OrderLine> lines);
        void ApplyLineTax(OrderLine line);

        /// <summary>
        /// Takes the service charge rate as a decimal and runs asynchronously.
        /// </summary>
        Task FinalizeOrder(Order order, decimal serviceChargeRate);

        /// <summary>
        /// Async and parameterless; its name ties it to the data source used by these steps.
        /// </summary>
        Task EnsureDataSourceReady();
    }
}
