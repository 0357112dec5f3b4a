/*
 * Declares applying a tax to a subtotal, which returns a decimal.
 */
using System.Collections.Generic;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.API.Services
{
    public interface ITaxCalculation
    {
        /// <summary>
        /// isTaxInclusive selects inclusive or exclusive handling; TLogModel must be a class
        /// implementing TaxComponentEntity with a parameterless constructor.
        /// </summary>
        decimal ApplyTax<TLogModel>(Tax tax, decimal subtotal, bool isTaxInclusive, ICollection<TLogModel> logs)
            where TLogModel : class, TaxComponentEntity, new();
    }
}
