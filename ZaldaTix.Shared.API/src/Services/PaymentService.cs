/*
 * Reads and updates payment settings and records receipts for orders through one injected
 * DefaultDbContext. Settings work is checked against the payment types linked to the country of
 * the first stored location; a payment type with no entry for that country raises
 * NotFoundException. ProcessPayment builds a Receipt from an order and applies optional cash
 * rounding. It then lets ValidateReceiptContract check the client's totals and copy them onto the
 * receipt, marks both order and receipt Paid and saves them together. Most methods query
 * synchronously and wrap the result in Task.FromResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.API.Services
{
    public class PaymentService : IPaymentService
    {
        private readonly DefaultDbContext db;
        public PaymentService
        (
            DefaultDbContext dbContext
        )
        {
            db = dbContext;
        }

        /// <summary>
        /// Checks the payment type against the country of the first Location found, so with several
        /// locations only that one decides. Throws NotFoundException when no CountryPaymentType
        /// joins that country to the type.
        /// </summary>
        private void paymentValidation(int paymentTypeId)
        {
            Location? location = db.Locations.Include(a => a.Address).FirstOrDefault();
            CountryPaymentType countryPaymentType = db.CountryPaymentTypes.Include(a => a.PaymentType).ThenInclude(a => a.paymentSettings)
            .FirstOrDefault(cp => cp.CountryID == location.Address.CountryID
            && cp.PaymentTypeID == paymentTypeId);
            if (countryPaymentType == null)
            {
                throw new NotFoundException("This method is not available.");
            }

        }
        /// <summary>
        /// Upserts the setting: if the type has no PaymentSetting row yet, a new one is tracked as
        /// Added with only PaymentTypeID and IsActive set.
        /// </summary>
        public async Task UpdatePaymentTypeActive(int paymentTypeId, bool isActive)
        {
            paymentValidation(paymentTypeId);
            PaymentSetting? setting = db.PaymentSettings.FirstOrDefault(a => a.PaymentTypeID == paymentTypeId);
            if (setting == null)
            {
                setting = new PaymentSetting();
                db.Entry(setting).State = EntityState.Added;
                setting.PaymentTypeID = paymentTypeId;
            }

            setting.IsActive = isActive;

            await db.SaveChangesAsync();
        }
        /// <summary>
        /// Finds the cash setting by the payment type's name rather than by ID, and copies the
        /// contract's values onto it with MapToModel. Nothing is created if no row matches.
        /// </summary>
        public async Task CashPaymentSetting(PaymentSettingContract setting)
        {
            var paymentSetting = db.PaymentSettings.FirstOrDefault(a => a.PaymentType.Name == "Cash");
            if (paymentSetting == null)
            {
                throw new NotFoundException("Payment setting not found");
            }

            setting.MapToModel(paymentSetting);

            await db.SaveChangesAsync();

        }
        /// <summary>
        /// Resolves the tenant identifier to its location and that location's country, then returns
        /// every payment type linked to the country. An unknown identifier throws
        /// NotFoundException.
        /// </summary>
        public Task<List<PaymentTypeContract>> GetPaymentTypes(Guid tenantLocationId)
        {
            Location location = db.TenantIdentifiers.Include(a => a.Location).ThenInclude(a => a.Address).Where(a => a.TenantIdentifierID == tenantLocationId).FirstOrDefault()?.Location;
            if (location == null)
            {
                throw new NotFoundException("Location not found");
            }
            return Task.FromResult(db.CountryPaymentTypes.Include(a => a.PaymentType).ThenInclude(a => a.paymentSettings).Where(cp => cp.CountryID == location.Address.CountryID).Select(cp => cp.PaymentType).MapToContracts<PaymentTypeContract>().ToList());
        }

        public Task<PaymentSettingContract> GetPaymentSetting(int paymentTypeId)
        {
            paymentValidation(paymentTypeId);
            PaymentSetting? setting = db.PaymentSettings.Include(p => p.PaymentType).FirstOrDefault(a => a.PaymentTypeID == paymentTypeId);
            if (setting == null)
            {
                throw new NotFoundException("Payment setting not found");
            }
            var contract = setting.MapToContract<PaymentSettingContract>();
            contract.name = setting.PaymentType.Name;
            return Task.FromResult(contract);
        }

        /// <summary>
        /// ToList runs the query before Select, so the mapping and the name copy happen in memory
        /// on loaded entities.
        /// </summary>
        public Task<List<PaymentSettingContract>> GetPaymentSettings()
        {
            return Task.FromResult(db.PaymentSettings
            .Include(a => a.PaymentType)
            .OrderBy(a => a.PaymentTypeID)
            .ToList()
            .Select(p =>
            {
                var contract = p.MapToContract<PaymentSettingContract>();
                contract.name = p.PaymentType.Name;
                return contract;
            }
            )
            .ToList());
        }

        /// <summary>
        /// Checks the client's totals against the receipt and, if they pass, copies tip, rounding,
        /// tender, change and balance onto the receipt. It also overwrites the contract's computed
        /// fields first, so any values the client sent for them are ignored.
        /// </summary>
        private void ValidateReceiptContract(ReceiptContract contract, Receipt receipt)
        {
            //payment cannot made on a paid receipt
            if (receipt.PaymentStatus == PaymentStatus.Paid)
            {
                throw new HttpResponseException(ErrorType.Validation, "Receipt is paid.");
            }
            // This is true only when no payment with a positive tender has a PaymentTypeID other
            // than Cash (1). Only then is the receipt's cash rounding carried into the balance; otherwise
            // the adjustment is zero.
            bool isCashOnly = contract.payments.Where(a => a.TenderedAmount > 0 && a.PaymentTypeID != (int)PaymentTypes.Cash).Count() == 0;
            contract.CashRoundingAdjustAmount = isCashOnly ? receipt.CashRoundingAdjustAmount : 0;
            // Example: total 10.03, rounding +0.02, tip 1 and one cash tender of 12 give FinalDue
            // 11.03 and BalanceDue 11.05. ChangeAmount must then be exactly 0.95.
            contract.TenderedAmount = contract.payments.Sum(a => a.TenderedAmount);
            contract.FinalDueAmount = receipt.TotalDueAmount + contract.TipAmount;
            contract.BalanceDueAmount = contract.FinalDueAmount + contract.CashRoundingAdjustAmount;
            if (contract.BalanceDueAmount != contract.TenderedAmount - contract.ChangeAmount)
            {
                throw new HttpResponseException(ErrorType.Validation, "ChangeAmount is invalid.");
            }

            // Because contract.BalanceDueAmount already equals this value plus the tip, this check
            // only fails when TipAmount is negative.
            decimal BalanceDueAmount = receipt.TotalDueAmount + contract.CashRoundingAdjustAmount;
            if (contract.BalanceDueAmount < BalanceDueAmount)
            {
                throw new HttpResponseException(ErrorType.Validation, string.Concat(
                 $"paid {contract.FinalDueAmount} less than total {BalanceDueAmount} ."
                ));
            }
            receipt.TipAmount = contract.TipAmount;
            receipt.CashRoundingAdjustAmount = contract.CashRoundingAdjustAmount;
            receipt.TenderedAmount = contract.TenderedAmount;
            receipt.ChangeAmount = contract.ChangeAmount;
            receipt.BalanceDueAmount = contract.BalanceDueAmount;

        }

        /// <summary>
        /// Rounds to the nearest multiple of the denomination, with halves rounded up in size. For
        /// example, 10.03 with 0.05 gives 200.6, which rounds to 201, giving 10.05. 10.025 with
        /// 0.05 gives 200.5, which also rounds to 201. A denomination of 0 would divide by zero.
        /// </summary>
        public static decimal RoundCashDenomination(decimal number, decimal denomination)
        {
            return Math.Round(number / denomination, MidpointRounding.AwayFromZero) * denomination;
        }

        /// <summary>
        /// Loads the order with its lines and throws if it is missing. It then derives the receipt,
        /// validates the contract against it, attaches one Payment per contract payment and saves
        /// the receipt and the order status in a single SaveChangesAsync.
        /// </summary>
        public async Task<ReceiptContract> ProcessPayment(ReceiptContract contract)
        {
            Order? order = db.Orders.Include(o => o.OrderLines).FirstOrDefault(a => a.OrderID == contract.OrderID);
            // Falls back to currency 0 when no operational settings row exists.
            int currencyId = db.OperationalSettings.FirstOrDefault()?.CurrencyID ?? 0;
            PaymentSetting? paymentSetting = db.PaymentSettings.FirstOrDefault(ps => ps.PaymentTypeID == (int)PaymentTypes.Cash);
            decimal roundingAdjustAmount = 0;
            if (order == null)
            {
                throw new HttpResponseException(ErrorType.Validation, "Order not found");
            }

            // Rounding applies only when a cash setting exists, cash rounding is enabled and the
            // denomination is non-zero, which keeps RoundCashDenomination from dividing by zero.
            // Otherwise the adjustment stays 0.
            if (paymentSetting != null && paymentSetting.IsCashRoundingEnabled && paymentSetting.RoundOffTotalsToNearest != 0)
            {
                // round to nearest denomination
                roundingAdjustAmount = RoundCashDenomination(order.TotalDueAmount, paymentSetting.RoundOffTotalsToNearest) - order.TotalDueAmount;
            }

            // ReceiptNo is the order timestamp in Unix milliseconds as a string, followed directly
            // by OrderNo. Net subtotals are split by whether each line has a TaxID.
            Receipt receipt = new Receipt()
            {
                OrderID = contract.OrderID,
                ReceiptNo = order.OrderDateTime.ToUnixTimeMilliseconds().ToString() + order.OrderNo,
                TotalDueAmount = order.TotalDueAmount,
                CashRoundingAdjustAmount = roundingAdjustAmount,
                FinalDueAmount = order.TotalDueAmount,
                Subtotal = order.Subtotal,
                TaxAmount = order.TaxAmount,
                TaxableNetSubtotal = order.OrderLines.Sum(o => o.TaxID.HasValue ? o.NetSubtotal : 0),
                NonTaxableNetSubtotal = order.OrderLines.Sum(o => !o.TaxID.HasValue ? o.NetSubtotal : 0),
                ServiceChargeAmount = order.ServiceChargeAmount,
                ServiceTaxAmount = order.ServiceTaxAmount,
                DiscountAmount = order.DiscountAmount,
                PaymentStatus = order.PaymentStatus,
                PaymentCurrencyID = currencyId,
            };
            // Must run before the Payments are built and the status is set to Paid. It rejects
            // receipts whose status is already Paid, and it fills in TipAmount, which is then
            // copied to the order.
            ValidateReceiptContract(contract, receipt);
            receipt.Payments = contract.payments.ToList().Select(payment => new Payment
            {
                PaymentTypeID = payment.PaymentTypeID,
                TenderedAmount = payment.TenderedAmount,
                ReceiptID = receipt.ReceiptID,
            }).ToList();

            receipt.PaymentStatus = PaymentStatus.Paid;
            order.PaymentStatus = PaymentStatus.Paid;
            order.TipAmount = receipt.TipAmount;
            db.Receipts.Add(receipt);
            await db.SaveChangesAsync();
            return receipt.MapToContract<ReceiptContract>();



        }
    }
}
