/*
 * Drives the order, payment and receipt services through scopes from the shared SetUpProgram
 * fixture. Each test builds a small catalog, places an order whose amounts are worked out in
 * advance, and checks the totals, order numbers, refusals and receipts the services return.
 * Payment tests first trim the payment settings down to the fixture's own location and set cash
 * rounding. Tests that change shared rows put them back so that later tests see the same data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Tests
{
    /// <summary>Issue 10 groups 8 and 9: orders, payments and receipts.</summary>
    [Collection("Serilog")]
    public class OrderAndPaymentTests : IClassFixture<SetUpProgram>
    {
        private readonly SetUpProgram _fx;

        public OrderAndPaymentTests(SetUpProgram fx) => _fx = fx;

        /// <summary>
        /// Resolves a required service from the scope. A missing registration throws.
        /// </summary>
        private static T S<T>(IServiceScope s) => s.ServiceProvider.GetRequiredService<T>();

        /// <summary>
        /// The user id of the fixture's admin, passed as the acting user when orders are processed.
        /// </summary>
        private static async Task<Guid> Admin(IServiceScope s) => (await S<UserManager<ApplicationUser>>(s).FindByEmailAsync(SetUpProgram.AdminEmail)).Id;

        /// <summary>An item at 10.00 with 7% exclusive tax, an option at +1.50 on a costed binding, a stored discount; service charge on.</summary>
        private static async Task<(Guid Item, Guid Binding, Guid Option, Guid Discount)> Catalog(IServiceScope s)
        {
            var db = S<DefaultDbContext>(s);
            var tax = new Tax { Name = "VAT", Rate = 7, TaxType = TaxType.Single };
            var item = new Item { Name = "Noodles", UOMID = db.UOM.First().UOMID, IsSellable = true, IsActive = true };
            var group = new ModifierGroup { Name = "Extras" };
            var option = new ModifierOption { ModifierGroupID = group.ModifierGroupID, DisplayName = "Egg" };
            var binding = new ItemModifier { ItemID = item.ItemID, ModifierGroupID = group.ModifierGroupID, HasAssociatedCost = true, IsActive = true };
            var discount = new Discount { Name = "Staff", Value = 10 };
            db.AddRange(tax, item, group, option, binding, discount,
                new LocationItem { ItemID = item.ItemID, Price = 10, TaxID = tax.TaxID, IsTaxInclusive = false },
                new LocationModifierOption { ModifierOptionID = option.ModifierOptionID, PriceAdd = 1.5m });
            // Turns on both the general and the quick-sale service charge in every operational
            // settings row, so the order adds its 10% charge.
            await db.OperationalSettings.ForEachAsync(o => o.GeneralServiceCharge = o.QuickSalesServiceCharge = true);
            await db.SaveChangesAsync();
            return (item.ItemID, binding.ItemModifierID, option.ModifierOptionID, discount.DiscountID);
        }

        /// <summary>2 x (10.00 + 1.50) = 23.00; 10% off 2.30; tax 7% of 20.70 = 1.449 -> 1.45; line 22.15; service 10% of 20.70 = 2.07; total 24.22.</summary>
        private static OrderContract Order((Guid Item, Guid Binding, Guid Option, Guid Discount) c, OrderDiscountModel discount = null, decimal total = 24.22m, decimal line = 22.15m) => new OrderContract
        {
            OrderFulfillmentTypeID = 1, ServiceChargeRate = 10, TotalDueAmount = total,
            Discounts = new List<OrderDiscountModel> { discount ?? new OrderDiscountModel { IsPercentage = true, DiscountValue = 10, DiscountID = c.Discount } },
            OrderLines = new List<OrderLineContract> { new OrderLineContract { ItemID = c.Item, OrderQuantity = 2, NetSubtotal = line, Discounts = new List<OrderDiscountModel>(),
                UsedModifiers = new Dictionary<string, Guid[]> { [c.Binding.ToString()] = new[] { c.Option } } } }
        };

        private static async Task<Guid> PlaceOrder(IServiceScope s)
        {
            // An empty error string together with an id means the order was accepted. Totals that
            // do not match give an error and no id.
            var (error, id) = await S<IOrderService>(s).ProcessOrder(Order(await Catalog(s)), await Admin(s));
            Assert.Equal("", error);
            return id.Value;
        }

        /// <summary>
        /// A single payment of type 1, the cash type whose setting Payments adjusts.
        /// </summary>
        private static ReceiptContract Pay(Guid orderId, decimal tendered, decimal change, decimal tip = 0) => new ReceiptContract
        {
            OrderID = orderId, TipAmount = tip, ChangeAmount = change, payments = new List<PaymentContract> { new PaymentContract { PaymentTypeID = 1, TenderedAmount = tendered } }
        };

        /// <summary>The fixture's second location seeds a second cash setting; the program serves one location, so only its own stays.</summary>
        private async Task<IPaymentService> Payments(IServiceScope s, bool rounding)
        {
            var db = S<DefaultDbContext>(s);
            // Other locations' settings are deleted and saved before GetPaymentSetting(1) runs.
            db.PaymentSettings.RemoveRange(db.PaymentSettings.Where(p => p.TenantIdentifierID != _fx.LocationTenantID));
            await db.SaveChangesAsync();
            var payments = S<IPaymentService>(s);
            var cash = await payments.GetPaymentSetting(1);
            (cash.IsCashRoundingEnabled, cash.RoundOffTotalsToNearest) = (rounding, 0.05m);
            await payments.CashPaymentSetting(cash);
            return payments;
        }

        [Fact]
        public async Task ProcessOrder_AddsUpModifierDiscountTaxAndServiceCharge_AndReadsBack()
        {
            using var s = _fx.CreateScope(await _fx.TokenAsync());
            var id = await PlaceOrder(s);

            var order = await S<IOrderService>(s).GetOrder(id);
            Assert.Equal((23m, 2.30m, 1.45m, 2.07m, 24.22m), (order.Subtotal, order.DiscountAmount, order.TaxAmount, order.ServiceChargeAmount, order.TotalDueAmount));
            var line = order.OrderLines.Single();
            Assert.Equal(("Noodles", 1.5m, 2.30m, 22.15m), (line.Item.Name, line.OrderLineModifiers.Single().PriceAdd, line.OrderDiscountAmount, line.NetSubtotal));
            // The order number is "TESTL-", today's yyMMdd date and a five-digit counter.
            Assert.Matches($"^TESTL-{DateTime.UtcNow:yyMMdd}\\d{{5}}$", order.OrderNo);
            Assert.Contains(await S<IOrderService>(s).GetOrdersByDateRange(DateTimeOffset.Now.AddMinutes(-5), DateTimeOffset.Now.AddMinutes(5)), o => o.OrderID == id);
            // A window from two days ago to one day ago excludes the order just placed.
            Assert.DoesNotContain(await S<IOrderService>(s).GetOrdersByDateRange(DateTimeOffset.Now.AddDays(-2), DateTimeOffset.Now.AddDays(-1)), o => o.OrderID == id);
        }

        [Fact]
        public async Task ProcessOrder_RefusesADiscountWithoutPermission_AndAnUnmatchedTotal()
        {
            // This scope has no token and the user is Guid.Empty, so the stored discount is
            // refused with 403 before any total is checked.
            using (var s = _fx.CreateScope())
            {
                var c = await Catalog(s);
                var refused = await Assert.ThrowsAnyAsync<HttpResponseException>(() => S<IOrderService>(s).ProcessOrder(Order(c), Guid.Empty));
                Assert.Equal(403, refused.Status);
            }
            using (var s = _fx.CreateScope(await _fx.TokenAsync()))
            {
                // The order claims 24.21, but the service computes 24.22, so it returns the
                // message with both figures and no id.
                var (error, id) = await S<IOrderService>(s).ProcessOrder(Order(await Catalog(s), total: 24.21m), await Admin(s));
                Assert.Null(id);
                Assert.Equal("Unmatch total due expected: 24.22, received: 24.21", error);
            }
        }

        [Fact]
        public async Task ProcessOrder_CapsAFixedDiscountAtTheSubtotal()
        {
            using var s = _fx.CreateScope(await _fx.TokenAsync());
            // A fixed discount of 50 exceeds the 23.00 subtotal and is cut to 23.00. This leaves
            // nothing to tax or charge, so the expected total and line amount are both 0.
            var (error, id) = await S<IOrderService>(s).ProcessOrder(Order(await Catalog(s), new OrderDiscountModel { DiscountValue = 50 }, 0m, 0m), await Admin(s));
            Assert.Equal("", error);
            Assert.Equal(23m, (await S<IOrderService>(s).GetOrder(id.Value)).DiscountAmount);
        }

        [Fact]
        public async Task OrderNumber_ContinuesPast9999()
        {
            using var s = _fx.CreateScope(await _fx.TokenAsync());
            var id = await PlaceOrder(s);
            var db = S<DefaultDbContext>(s);
            (await db.Orders.SingleAsync(o => o.OrderID == id)).OrderNo = $"TESTL-{DateTime.UtcNow:yyMMdd}10000";
            await db.SaveChangesAsync();

            // The next number is the stored 10000 plus one, not a counter that starts over.
            Assert.Equal($"TESTL-{DateTime.UtcNow:yyMMdd}10001", S<IOrderNumberGenerator>(s).GenerateOrderNo());
        }

        [Fact]
        public async Task ProcessPayment_RoundsCash_AndGivesAPaidReceipt()
        {
            using var s = _fx.CreateScope(await _fx.TokenAsync());
            var payments = await Payments(s, true);
            Assert.Contains(await payments.GetPaymentTypes(_fx.LocationTenantID), t => t.Name == "Cash");
            Assert.True((await payments.GetPaymentSettings()).Single(p => p.PaymentTypeID == 1).IsCashRoundingEnabled);

            // 24.22 + tip 1.00 - rounding 0.02 = 25.20 due, so 30.00 gives 4.80 change.
            var paid = await payments.ProcessPayment(Pay(await PlaceOrder(s), 30m, 4.80m, 1m));
            var receipt = await S<IReceiptService>(s).GetFullReceipt(paid.ReceiptID);
            // The 25.22 due (24.22 plus the 1.00 tip) rounds to 25.20, which is recorded as an
            // adjustment of -0.02.
            Assert.Equal((PaymentStatus.Paid, -0.02m, 25.20m), (receipt.PaymentStatus, receipt.CashRoundingAdjustAmount, receipt.BalanceDueAmount));
            Assert.Equal(PaymentStatus.Paid, receipt.Order.PaymentStatus);
            Assert.Equal(("Noodles", 30m), (receipt.Order.OrderLines.Single().Item.Name, receipt.Payments.Single().TenderedAmount));

            // A card payment takes no cash rounding, so its receipt keeps none.
            using var s2 = _fx.CreateScope(await _fx.TokenAsync());
            var card = Pay(await PlaceOrder(s2), 24.22m, 0);
            // Type 2 is a card payment.
            card.payments[0].PaymentTypeID = 2;
            Assert.Equal(0m, (await S<IPaymentService>(s2).ProcessPayment(card)).CashRoundingAdjustAmount);
        }

        [Fact]
        public async Task ProcessPayment_RefusesWrongChange_APaidOrder_AndUnknownIds()
        {
            using var s = _fx.CreateScope(await _fx.TokenAsync());
            var payments = await Payments(s, false);
            var orderId = await PlaceOrder(s);

            // Tendering 25.00 against 24.22 due should give 0.78 in change. A claimed change of 0
            // is refused.
            Assert.Equal("ChangeAmount is invalid.", (await Assert.ThrowsAsync<HttpResponseException>(() => payments.ProcessPayment(Pay(orderId, 25m, 0)))).Message);
            await payments.ProcessPayment(Pay(orderId, 24.22m, 0));
            // Once the receipt is paid, a second payment for the same order is refused.
            Assert.Equal("Receipt is paid.", (await Assert.ThrowsAsync<HttpResponseException>(() => payments.ProcessPayment(Pay(orderId, 24.22m, 0)))).Message);
            Assert.Equal("Order not found", (await Assert.ThrowsAsync<HttpResponseException>(() => payments.ProcessPayment(Pay(Guid.NewGuid(), 1, 0)))).Message);
            await Assert.ThrowsAsync<NotFoundException>(() => S<IReceiptService>(s).GetFullReceipt(Guid.NewGuid()));
            // No payment type 99 exists, so toggling it cannot find a row.
            await Assert.ThrowsAsync<NotFoundException>(() => payments.UpdatePaymentTypeActive(99, true));
            // Card is offered in the country but has no setting row until it is switched.
            await Assert.ThrowsAsync<NotFoundException>(() => payments.GetPaymentSetting(2));
        }

        [Fact]
        public async Task ProcessPayment_WithoutACashSetting_TakesNoRounding()
        {
            using var s = _fx.CreateScope(await _fx.TokenAsync());
            var orderId = await PlaceOrder(s);
            var db = S<DefaultDbContext>(s);
            // Only cash settings (type 1) are removed, which makes ProcessPayment find no rounding
            // rule.
            var settings = await db.PaymentSettings.Where(p => p.PaymentTypeID == 1).ToListAsync();
            db.PaymentSettings.RemoveRange(settings);
            await db.SaveChangesAsync();
            try
            {
                Assert.Equal(0m, (await S<IPaymentService>(s).ProcessPayment(Pay(orderId, 24.22m, 0))).CashRoundingAdjustAmount);
            }
            finally
            {
                // The removed rows are added back so that later tests sharing the fixture database
                // still find a cash setting.
                db.PaymentSettings.AddRange(settings);
                await db.SaveChangesAsync();
            }
        }
    }
}
