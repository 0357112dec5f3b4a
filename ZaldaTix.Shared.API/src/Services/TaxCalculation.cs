/*
 * Computes tax on an amount, appends one log row of the caller's chosen type for each tax or tax
 * component applied, and returns the summed tax. A Single tax uses its own rate. Any other type
 * uses its components, and each component amount is rounded separately, so the total can differ by
 * a cent from rounding the whole amount once.
 */
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using System.Collections.Generic;

namespace ZaldaTix.Shared.API.Services
{
    public class TaxCalculation : ITaxCalculation
    {
        private IStandardRounding _rounding;

        public TaxCalculation(IStandardRounding standardRounding)
        {
            _rounding = standardRounding;
        }

        public decimal ApplyTax<TLogModel>(Tax tax, decimal subtotal, bool isTaxInclusive, ICollection<TLogModel> logs)
            where TLogModel : class, TaxComponentEntity, new()
        {
            decimal taxAmount = 0;
            if (tax.TaxType == TaxType.Single)
            {
                if (isTaxInclusive)
                {
                    // Takes the tax out of an amount that already includes it. For example, 107 at
                    // 7% gives 107 - 107 / 1.07 = 7.00.
                    taxAmount = subtotal - (subtotal / (1M + tax.Rate / 100M));
                }
                else
                {
                    taxAmount = subtotal * tax.Rate / 100M;
                }

                taxAmount = _rounding.Round(taxAmount);

                // A Single tax produces one log row for the tax itself.
                logs.Add(new TLogModel()
                {
                    TaxID = tax.TaxID,
                    TaxRate = tax.Rate,
                    TaxAmount = taxAmount
                });
            }
            else if (isTaxInclusive)
            {
                foreach (var component in tax.TaxComponents)
                {
                    // Each component's share of the included tax comes from dividing by one plus
                    // the overall rate. For example, with 110, an overall rate of 10 and
                    // components of 6 and 4, the result is 6.00 + 4.00.
                    var componentAmount = _rounding.Round((subtotal * component.Rate / 100M) / (1M + tax.Rate / 100M));
                    taxAmount += componentAmount;

                    logs.Add(new TLogModel()
                    {
                        TaxID = component.TaxID,
                        TaxRate = component.Rate,
                        TaxAmount = componentAmount
                    });
                }
            }
            else
            {
                foreach (var component in tax.TaxComponents)
                {
                    // Each component rate is applied directly to the amount. For example, with 100
                    // and components of 6 and 4, the result is 6.00 + 4.00 = 10.00.
                    var componentAmount = _rounding.Round(subtotal * component.Rate / 100M);
                    taxAmount += componentAmount;

                    logs.Add(new TLogModel()
                    {
                        TaxID = component.TaxID,
                        TaxRate = component.Rate,
                        TaxAmount = componentAmount
                    });
                }
            }

            return taxAmount;
        }
    }
}
