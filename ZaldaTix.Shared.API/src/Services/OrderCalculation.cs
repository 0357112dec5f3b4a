using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// Prices an order from the server's own data, step by step as OrderService calls them:
    /// line subtotal = (location price + modifier and combo additions) * quantity; item discounts
    /// come off the line, order discounts off what the lines still owe and are shared among them;
    /// tax is taken on the discounted line; the total due is the lines' net subtotals plus service
    /// charge (and its tax when exclusive) plus delivery charge. Every amount is rounded by
    /// IStandardRounding.
    /// </summary>
    public class OrderCalculation : IOrderCalculation
    {
        private IOrderProcessingDataSource _dataSource;
        private ITaxCalculation _taxCalculation;
        private IServiceChargeMutator _serviceChargeMutator;
        private IStandardRounding _rounding;
        private bool _dataSourceLoaded;

        public OrderCalculation(IOrderProcessingDataSource dataSource, ITaxCalculation taxCalculation,
            IServiceChargeMutator serviceChargeMutator, IStandardRounding standardRounding)
        {
            _dataSource = dataSource;
            _taxCalculation = taxCalculation;
            _serviceChargeMutator = serviceChargeMutator;
            _rounding = standardRounding;
        }

        /// <summary>
        /// Loads the data source once for the lifetime of this (scoped) instance.
        /// </summary>
        public async Task EnsureDataSourceReady()
        {
            if (!_dataSourceLoaded)
            {
                await _dataSource.Load();
                _dataSourceLoaded = true;
            }
        }

        public List<Tuple<OrderLine, OrderLineContract>> CreateOrderLineTuples(Order order, IEnumerable<OrderLineContract> orderLines)
        {
            return (orderLines ?? Enumerable.Empty<OrderLineContract>())
                .Select(contract => new Tuple<OrderLine, OrderLineContract>(CreateOrderLine(order, contract), contract))
                .ToList();
        }

        public decimal CalculateOrderSubtotal(IEnumerable<OrderLine> lines)
        {
            return lines.Sum(l => l.Subtotal);
        }

        /// <summary>
        /// Discounts apply one after another on what is left of the line subtotal. A free item has
        /// its whole subtotal taken off instead.
        /// </summary>
        public void ApplyLineDiscount(OrderLine line, IEnumerable<OrderDiscountModel> orderLineDiscounts)
        {
            if (line.IsFreeItem)
            {
                line.ItemDiscountAmount = line.Subtotal;
                return;
            }
            var remaining = line.Subtotal;
            int sortNumber = 0;
            foreach (var model in orderLineDiscounts ?? Enumerable.Empty<OrderDiscountModel>())
            {
                FindDiscount(model);
                var amount = CalculateDiscountAmount(model, remaining);
                remaining -= amount;
                line.OrderLineDiscounts.Add(new OrderLineDiscount
                {
                    OrderLineID = line.OrderLineID,
                    SortNumber = sortNumber++,
                    OrderDiscountType = model.DiscountType,
                    IsPercentageDiscount = model.IsPercentage,
                    DiscountValue = model.DiscountValue,
                    DiscountID = model.DiscountID,
                    DiscountAmount = amount
                });
            }
            line.ItemDiscountAmount = line.Subtotal - remaining;
        }

        /// <summary>
        /// Order discounts apply one after another on the lines' subtotals less item discounts;
        /// each is shared among the lines through OrderLineDiscount rows that refer to it.
        /// </summary>
        public void ApplyOrderDiscount(Order order, IEnumerable<OrderLine> lines, IEnumerable<OrderDiscountModel> discounts)
        {
            var lineList = lines.ToList();
            order.OrderDiscounts = new List<OrderDiscount>();
            var remaining = lineList.Sum(l => l.Subtotal - l.ItemDiscountAmount);
            int sortNumber = 0;
            foreach (var model in discounts ?? Enumerable.Empty<OrderDiscountModel>())
            {
                var discount = FindDiscount(model);
                var amount = CalculateDiscountAmount(model, remaining);
                remaining -= amount;
                var orderDiscount = new OrderDiscount
                {
                    OrderDiscountID = Guid.NewGuid(),
                    OrderID = order.OrderID,
                    SortNumber = sortNumber++,
                    OrderDiscountType = model.DiscountType,
                    IsPercentageDiscount = model.IsPercentage,
                    DiscountValue = model.DiscountValue,
                    DiscountID = model.DiscountID,
                    NextOrderDiscountID = discount?.NextOrderDiscountID,
                    DiscountAmount = amount
                };
                order.OrderDiscounts.Add(orderDiscount);
                SpreadOrderDiscount(orderDiscount, lineList);
            }
            order.DiscountAmount = order.OrderDiscounts.Sum(d => d.DiscountAmount);
        }

        /// <summary>
        /// The amount tax is taken on: the line subtotal less its item and order discounts.
        /// </summary>
        public void ApplyLineSubTotal(IEnumerable<OrderLine> lines)
        {
            foreach (var line in lines)
            {
                line.NetSubtotal = line.Subtotal - line.ItemDiscountAmount - line.OrderDiscountAmount;
            }
        }

        /// <summary>
        /// Tax of the item's location tax on the net subtotal; exclusive tax is added to the net
        /// subtotal, inclusive tax is already inside it.
        /// </summary>
        public void ApplyLineTax(OrderLine line)
        {
            Tax tax = null;
            if (line.TaxID.HasValue && _dataSource.ItemDict.TryGetValue(line.ItemID, out var locationItem))
            {
                tax = locationItem.Tax;
            }
            var components = new List<OrderLineTaxComponent>();
            line.TaxID = tax?.TaxID;
            line.TaxAmount = tax == null ? 0M : _taxCalculation.ApplyTax(tax, line.NetSubtotal, line.IsTaxInclusive, components);
            components.ForEach(c => c.OrderLineID = line.OrderLineID);
            line.OrderLineTaxComponents = components;
            // A single tax logs one component at its own rate, so the sum is the line's rate either way.
            line.TaxRate = components.Sum(c => c.TaxRate);
            line.IsCombinedTax = tax != null && tax.TaxType == TaxType.Cumulative;
            if (!line.IsTaxInclusive)
            {
                line.NetSubtotal += line.TaxAmount;
            }
        }

        /// <summary>
        /// Service charge values mapped from the contract are cleared first, so an order the mutator
        /// leaves alone (service charge switched off) carries none.
        /// </summary>
        public async Task FinalizeOrder(Order order, decimal serviceChargeRate)
        {
            order.ServiceChargeRate = 0M;
            order.ServiceTaxID = null;
            order.ServiceTaxRate = 0M;
            order.IsServiceTaxInclusive = false;
            order.IsCombinedServiceTax = false;
            order.ServiceChargeAmount = 0M;
            order.ServiceTaxAmount = 0M;
            order.OrderServiceChargeTaxComponents = new List<OrderServiceChargeTaxComponent>();
            await _serviceChargeMutator.ApplyServiceCharge(order, serviceChargeRate);

            order.TaxAmount = order.OrderLines.Sum(l => l.TaxAmount);
            var total = order.OrderLines.Sum(l => l.NetSubtotal)
                + order.ServiceChargeAmount
                + (order.IsServiceTaxInclusive ? 0M : order.ServiceTaxAmount)
                + order.DeliveryChargeAmount;
            order.TotalDueAmount = _rounding.Round(total);
        }

        private OrderLine CreateOrderLine(Order order, OrderLineContract contract)
        {
            if (!_dataSource.ItemDict.TryGetValue(contract.ItemID, out var locationItem) || locationItem.Item == null)
            {
                throw new ModelInvalidException($"Item {contract.ItemID} is not sold at this location.");
            }
            var line = NewLine(order, contract, locationItem.Item.UOMID, locationItem.Cost);
            line.Price = locationItem.Price;
            line.TaxID = locationItem.TaxID;
            line.IsTaxInclusive = locationItem.IsTaxInclusive ?? false;

            var unitPrice = line.Price + AddModifiers(line, contract.UsedModifiers);
            foreach (var comboContract in contract.ComboLineItems ?? Enumerable.Empty<OrderLineContract>())
            {
                var subLine = CreateComboSubLine(order, line, comboContract);
                unitPrice += subLine.Price * subLine.OrderQuantity;
                line.SubOrderLines.Add(subLine);
            }
            line.Subtotal = _rounding.Round(unitPrice * line.OrderQuantity);
            return line;
        }

        /// <summary>
        /// A combo's chosen item. Its Price is what it adds to one combo (choice item, variant
        /// options and modifiers) and its quantity is per combo; the amount is charged on the combo
        /// line, so the sub line's own amounts stay zero and sums over all lines count it once.
        /// </summary>
        private OrderLine CreateComboSubLine(Order order, OrderLine comboLine, OrderLineContract contract)
        {
            ComboChoice choice = null;
            if (!contract.ComboChoiceId.HasValue || !_dataSource.ComboChoiceDict.TryGetValue(contract.ComboChoiceId.Value, out choice)
                || choice.ItemID != comboLine.ItemID)
            {
                throw new ModelInvalidException($"Combo choice {contract.ComboChoiceId} is not a choice of item {comboLine.ItemID}.");
            }
            var choiceItem = choice.ComboChoiceItems?.FirstOrDefault(c => c.ItemID == contract.ItemID);
            if (choiceItem == null)
            {
                throw new ModelInvalidException($"Item {contract.ItemID} is not offered by combo choice {choice.ComboChoiceID}.");
            }
            _dataSource.ItemDict.TryGetValue(contract.ItemID, out var locationItem);
            var line = NewLine(order, contract, locationItem?.Item?.UOMID ?? comboLine.UOMID, locationItem?.Cost ?? 0M);
            line.RefOrderLineID = comboLine.OrderLineID;

            var unitPrice = choiceItem.LocationComboChoiceItems?.FirstOrDefault()?.PriceAdd ?? 0M;
            foreach (var variantOptionId in contract.OrderLineVariantOptionIds ?? Enumerable.Empty<Guid>())
            {
                var option = choiceItem.ComboChoiceItemVariantOptions?.FirstOrDefault(o => o.VariantOptionID == variantOptionId);
                if (option == null)
                {
                    throw new ModelInvalidException($"Variant option {variantOptionId} is not offered for item {contract.ItemID} in this combo.");
                }
                var priceAdd = option.LocationComboChoiceItemVariantOptions?.FirstOrDefault()?.PriceAdd ?? 0M;
                line.OrderLineComboVariantOptions.Add(new OrderLineComboVariantOption
                {
                    OrderLineID = line.OrderLineID,
                    VariantOptionID = variantOptionId,
                    PriceAdd = priceAdd
                });
                unitPrice += priceAdd;
            }
            line.Price = unitPrice + AddModifiers(line, contract.UsedModifiers);
            return line;
        }

        private OrderLine NewLine(Order order, OrderLineContract contract, int uomId, decimal cost)
        {
            return new OrderLine
            {
                OrderLineID = Guid.NewGuid(),
                OrderID = order.OrderID,
                ItemID = contract.ItemID,
                OrderQuantity = contract.OrderQuantity,
                UOMID = uomId,
                Cost = cost,
                IsFreeItem = contract.IsFreeItem,
                Note = contract.Note,
                Status = contract.Status,
                VoidReason = contract.VoidReason,
                OrderLineModifiers = new List<OrderLineModifier>(),
                OrderLineDiscounts = new List<OrderLineDiscount>(),
                OrderLineComboVariantOptions = new List<OrderLineComboVariantOption>(),
                OrderLineTaxComponents = new List<OrderLineTaxComponent>(),
                SubOrderLines = new List<OrderLine>()
            };
        }

        /// <summary>
        /// UsedModifiers maps a binding id (item, category, variant option or modifier option
        /// binding, or a sub modifier group) to the chosen option ids. An option costs its location
        /// PriceAdd (negative for subtractive options) when the binding has an associated cost;
        /// entries under a sub modifier group are ignored. Returns what the modifiers add per unit.
        /// </summary>
        private decimal AddModifiers(OrderLine line, Dictionary<string, Guid[]> usedModifiers)
        {
            decimal total = 0M;
            foreach (var pair in usedModifiers ?? new Dictionary<string, Guid[]>())
            {
                ModifierBinding binding = null;
                if (!Guid.TryParse(pair.Key, out var bindingId) || !_dataSource.ModifierBindingDict.TryGetValue(bindingId, out binding))
                {
                    throw new ModelInvalidException($"Modifier binding {pair.Key} not found.");
                }
                if (binding.Ignore)
                {
                    continue;
                }
                foreach (var optionId in pair.Value ?? new Guid[0])
                {
                    if (!_dataSource.ModifierOptionDict.TryGetValue(optionId, out var option))
                    {
                        throw new ModelInvalidException($"Modifier option {optionId} not found.");
                    }
                    var priceAdd = binding.HasAssociatedCost ? option.LocationModifierOptions?.FirstOrDefault()?.PriceAdd ?? 0M : 0M;
                    line.OrderLineModifiers.Add(new OrderLineModifier
                    {
                        OrderLineID = line.OrderLineID,
                        ModifierOptionID = optionId,
                        Type = option.Type,
                        PriceAdd = priceAdd
                    });
                    total += priceAdd;
                }
            }
            return total;
        }

        /// <summary>
        /// Shares the discount among the lines in proportion to what each still owes; the last of
        /// them takes the rounding remainder, so the shares add up to the discount.
        /// </summary>
        private void SpreadOrderDiscount(OrderDiscount orderDiscount, List<OrderLine> lines)
        {
            var bases = lines.Select(l => l.Subtotal - l.ItemDiscountAmount - l.OrderDiscountAmount).ToList();
            var totalBase = bases.Where(b => b > 0).Sum();
            if (orderDiscount.DiscountAmount == 0 || totalBase <= 0)
            {
                return;
            }
            var lastIndex = bases.FindLastIndex(b => b > 0);
            var spread = 0M;
            for (int i = 0; i <= lastIndex; i++)
            {
                if (bases[i] <= 0)
                {
                    continue;
                }
                var share = i == lastIndex
                    ? orderDiscount.DiscountAmount - spread
                    : _rounding.Round(orderDiscount.DiscountAmount * bases[i] / totalBase);
                spread += share;
                lines[i].OrderDiscountAmount += share;
                lines[i].OrderLineDiscounts.Add(new OrderLineDiscount
                {
                    OrderLineID = lines[i].OrderLineID,
                    SortNumber = orderDiscount.SortNumber,
                    OrderDiscountType = orderDiscount.OrderDiscountType,
                    IsPercentageDiscount = orderDiscount.IsPercentageDiscount,
                    DiscountValue = orderDiscount.DiscountValue,
                    DiscountID = orderDiscount.DiscountID,
                    RefOrderDiscountID = orderDiscount.OrderDiscountID,
                    DiscountAmount = share
                });
            }
        }

        /// <summary>
        /// A discount naming a stored Discount must name one the data source knows.
        /// </summary>
        private Discount FindDiscount(OrderDiscountModel model)
        {
            if (!model.DiscountID.HasValue)
            {
                return null;
            }
            if (!_dataSource.DiscountDict.TryGetValue(model.DiscountID.Value, out var discount))
            {
                throw new ModelInvalidException($"Discount {model.DiscountID} not found.");
            }
            return discount;
        }

        /// <summary>
        /// A percentage of what remains, or a fixed amount, rounded and kept between zero and what
        /// remains.
        /// </summary>
        private decimal CalculateDiscountAmount(OrderDiscountModel model, decimal remaining)
        {
            var amount = model.IsPercentage ? remaining * model.DiscountValue / 100M : model.DiscountValue;
            return Math.Max(0M, Math.Min(_rounding.Round(amount), remaining));
        }
    }
}
