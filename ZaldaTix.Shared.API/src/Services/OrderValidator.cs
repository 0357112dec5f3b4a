/*
 * Checks an order computed on the server against the contract the caller sent. It compares the
 * total due first and then each line's net subtotal by position, and it stops at the first
 * mismatch. On any mismatch it writes the order's amounts and every line, including nested
 * sub-lines, to the console, using item names from the loaded data source.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Linq;

namespace ZaldaTix.Shared.API.Services
{
    public class OrderValidator : IOrderValidator
    {
        private IOrderProcessingDataSource _dataSource;

        public OrderValidator(IOrderProcessingDataSource dataSource)
        {
            _dataSource = dataSource;
        }

        public bool TryValidateOrder(Order order, OrderContract contract, out string error)
        {
            // An empty error means the order is valid, and each check overwrites it with a message
            // when it finds a mismatch.
            error = string.Empty;

            if (order.TotalDueAmount != contract.TotalDueAmount)
            {
                error = $"Unmatch total due expected: {order.TotalDueAmount}, received: {contract.TotalDueAmount}";
            }
            else
            {
                // Contract lines are matched by position through ElementAt, so the contract needs
                // at least as many lines as the order, or ElementAt throws. Any extra contract
                // lines are not checked.
                for (int i = 0; i < order.OrderLines.Count; i++)
                {
                    if (!TryValidateOrderLine(i, order.OrderLines[i], contract.OrderLines.ElementAt(i), out error))
                    {
                        break;
                    }
                }
            }

            if (!string.IsNullOrEmpty(error))
            {
                LogUnmatchOrder(order);
                return false;
            }

            return true;
        }

        private bool TryValidateOrderLine(int index, OrderLine line, OrderLineContract contract, out string error)
        {
            error = string.Empty;

            // Only NetSubtotal is compared, and sub-order lines are not compared at all.
            if (line.NetSubtotal != contract.NetSubtotal)
            {
                error = $"Unmatch line netSubtotal at #{index + 1}, expected: {line.NetSubtotal}, received: {contract.NetSubtotal}";
            }

            return string.IsNullOrEmpty(error);
        }

        private void LogUnmatchOrder(Order order)
        {
            // Reading ItemDict throws if Load was never called. If the dictionary is empty,
            // nothing is logged.
            if (_dataSource.ItemDict.Count == 0)
            {
                return;
            }

            Console.Write($@"Order:

TotalDueAmount: {order.TotalDueAmount},
Subtotal: {order.Subtotal}
DiscountAmount: {order.DiscountAmount}
ServiceChargeAmount: {order.ServiceChargeAmount}
ServiceTaxAmount: {order.ServiceTaxAmount}
TaxAmount: {order.TaxAmount}

Order Lines:

");

            foreach (var line in order.OrderLines)
            {
                LogOrderLine(line);
            }
        }

        private void LogOrderLine(OrderLine line)
        {
            string itemName = "";
            // A line whose item is not in the dictionary is logged with an empty name.
            if (_dataSource.ItemDict.ContainsKey(line.ItemID))
            {
                itemName = _dataSource.ItemDict[line.ItemID].Item.Name;
            }
            
            Console.Write($@"Item: {itemName}
Subtotal: {line.Subtotal}
ItemDiscountAmount: {line.ItemDiscountAmount}
OrderDiscountAmount: {line.OrderDiscountAmount}
TaxAmount: {line.TaxAmount}
NetSubtotal: {line.NetSubtotal}

");
            // Sub-lines are printed recursively in the same format, each one after its parent.
            if (line.SubOrderLines != null && line.SubOrderLines.Count > 0)
            {
                foreach(var sub in line.SubOrderLines)
                {
                    LogOrderLine(sub);
                }
            }
        }
    }
}
