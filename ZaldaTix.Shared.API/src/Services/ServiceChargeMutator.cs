/*
 * Computes an order's service charge and the tax on it, then writes both onto the order. It runs
 * only when the first operational-settings row has both the general and the quick-sales service
 * charge flags on. The setting linked to the order's fulfillment type decides whether the rate
 * applies after discounts and which tax to use. The charge is rounded before tax is calculated on
 * it, and the company's tax-inclusive flag decides how that tax is taken.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public class ServiceChargeMutator : IServiceChargeMutator
    {
        private DefaultDbContext _dbContext;

        private ITaxCalculation _taxCalculation;

        private IStandardRounding _rounding;

        public ServiceChargeMutator(DefaultDbContext dbContext, ITaxCalculation taxCalculation, IStandardRounding standardRounding)
        {
            _dbContext = dbContext;
            _taxCalculation = taxCalculation;
            _rounding = standardRounding;
        }

        public async Task ApplyServiceCharge(Order order, decimal currentRate)
        {
            var operationalSetting = await _dbContext.OperationalSettings.FirstOrDefaultAsync();

            // A missing settings row counts as not applied, and the method returns without
            // touching the order.
            var applied = false;
            if (operationalSetting != null)
            {
                applied = operationalSetting.GeneralServiceCharge && operationalSetting.QuickSalesServiceCharge;
            }

            if (!applied)
            {
                return;
            }

            // These defaults hold when the fulfillment type has no service-charge setting: the
            // charge is taken after discounts, and no tax is applied.
            var applyAfterDiscount = true;
            Tax tax = null;

            //check business location fullfillment type, different fullfillment type member will see different servicecharge
            var serviceChargeOrderFulfillmentType = await _dbContext.ServiceChargeOrderFulfillmentType
                .Include(i => i.ServiceChargeSetting)
                .FirstOrDefaultAsync(i => i.OrderFulfillmentTypeID == order.OrderFulfillmentTypeID);

            if (serviceChargeOrderFulfillmentType != null && serviceChargeOrderFulfillmentType.ServiceChargeSetting != null)
            {
                ServiceChargeSetting effectiveServiceCharge = serviceChargeOrderFulfillmentType.ServiceChargeSetting;

                applyAfterDiscount = effectiveServiceCharge.IsCalculateAfterDiscount;
                
                if(effectiveServiceCharge.TaxID != null)
                {
                    tax = await _dbContext.Taxes.Include(e => e.TaxComponents).FirstOrDefaultAsync(e => e.TaxID == effectiveServiceCharge.TaxID);
                }
            }

            decimal serviceChargeAmount;
            if (applyAfterDiscount)
            {
                // Both the order-level discount and the sum of the line item discounts are taken
                // off. For example, a subtotal of 100 with an order discount of 5, item discounts
                // of 3 and 2, and a rate of 10 gives (100 - 10) * 10 / 100 = 9.00.
                serviceChargeAmount = (order.Subtotal - (order.DiscountAmount + order.OrderLines.Sum(line => line.ItemDiscountAmount))) * currentRate / 100M;
            }
            else
            {
                serviceChargeAmount = order.Subtotal * currentRate / 100M;
            }
            serviceChargeAmount = _rounding.Round(serviceChargeAmount);

            //take tax inclusive value from company
            var company = await _dbContext.Companies.FirstOrDefaultAsync();
            // When there is no company row, the tax is treated as inclusive.
            bool isTaxInclusive = company?.IsTaxInclusive ?? true;

            decimal taxAmount = 0;
            var logs = new List<OrderServiceChargeTaxComponent>();
            // Without a tax, the tax amount stays 0 and the order gets an empty component list.
            if (tax != null)
            {
                taxAmount = _taxCalculation.ApplyTax(tax, serviceChargeAmount, isTaxInclusive, logs);
            }

            // These fields are written only when the charge applies, so an early return leaves any
            // earlier values on the order unchanged.
            order.ServiceChargeRate = currentRate;
            order.ServiceTaxID = tax?.TaxID;
            order.ServiceTaxRate = tax?.Rate ?? 0M;
            order.IsServiceTaxInclusive = isTaxInclusive;
            // Combined is true only for a Cumulative tax, and false when there is no tax.
            order.IsCombinedServiceTax = tax != null && tax.TaxType == TaxType.Cumulative;
            order.ServiceChargeAmount = serviceChargeAmount;
            order.ServiceTaxAmount = taxAmount;
            order.OrderServiceChargeTaxComponents = logs;
        }
    }
}
