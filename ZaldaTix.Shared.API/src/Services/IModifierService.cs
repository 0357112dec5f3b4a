/*
 * Declares modifier group management: searches through SearchModifierRequest, reads by id, a
 * combined create-or-update, and single and batch deletes. It also looks up modifier items and
 * linked modifiers.
 */
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IModifierService
    {
        Task<List<ModifierGroupContract>> GetMany(SearchModifierRequest request);

        Task<ModifierGroupContract> GetById(Guid id);

        /// <summary>
        /// A single method serves both create and update; both the id and the contract are passed
        /// in.
        /// </summary>
        Task<ModifierGroupContract> CreateOrUpdate(Guid id, ModifierGroupContract contract);

        /// <summary>
        /// Takes a root modifier id and returns a list of Guids.
        /// </summary>
        Task<List<Guid>> ListNonChildModifierGroupIds(Guid rootModifierId);

        Task Delete(Guid id);

        Task DeleteMany(Guid[] ids);

        Task<List<IngredientContract>> GetModifierItem();
        Task<List<LinkedModifierContract>> GetLinkedModifier(SearchLinkedItemRequest searchLinkedItemRequest);
    }
}
