/*
 * Declares tax management over TaxContract: listing, reading by id, creating, updating, and
 * deleting one or many by id.
 */
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface ITaxService
    {
        Task<List<TaxContract>> GetTaxes();
        Task<TaxContract> GetTax(Guid id);
        Task CreateTax(TaxContract contract);
        Task UpdateTax(Guid id, TaxContract contract);
        Task DeleteTax(Guid id);
        Task DeleteMany(Guid[] ids);
    }
}
