/*
 * Declares discount reads and changes. AllSlims returns lighter DiscountSlimModel items, All takes
 * a hasApplyTo flag, and UpdateFlag names the flag to set with a string.
 */
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IDiscountService
    {
        Task<List<DiscountSlimModel>> AllSlims();

        Task<List<DiscountContract>> All(bool hasApplyTo);

        Task<DiscountContract> One(Guid id);

        Task Create(DiscountContract contract);

        Task Update(Guid id, DiscountContract contract);

        Task DeleteMany(Guid[] ids);

        Task UpdateFlag(Guid id, string flag, bool newValue);
    }
}
