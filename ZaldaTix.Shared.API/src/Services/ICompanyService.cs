/*
 * Declares company access: reading the current company as a CompanyContract and updating a company
 * by id.
 */
using System;
using System.Threading.Tasks;
using ZaldaTix.Shared.Contract.Models;

namespace ZaldaTix.Shared.API.Services
{
    public interface ICompanyService
    {
        Task Update(Guid id, CompanyContract contract);

        Task<CompanyContract> GetCurrentCompany();
    }
}
