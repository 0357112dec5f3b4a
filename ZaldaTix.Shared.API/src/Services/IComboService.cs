/*
 * Declares combo management over ComboContract. Create and Update return a contract, and deletion
 * comes in two forms: an id array and a single id.
 */
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IComboService
    {
        Task<List<ComboContract>> Get();

        Task<ComboContract> GetById(Guid id);

        Task<ComboContract> Create(ComboContract contract);

        Task<ComboContract> Update(Guid id, ComboContract contract);

        Task Delete(Guid[] ids);

        Task DeleteById(Guid id);
    }
}
