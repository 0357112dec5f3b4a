/*
 * Creates, reads, updates and soft-deletes void/comp reasons held in the context's VoidReasons
 * set, mapping between stored models and contracts. Entities are loaded with tracking, and each
 * write ends with one SaveChangesAsync. A missing reason raises NotFoundException on a single read
 * or an update, while creation rejects an id that already exists with a 400 validation error.
 */
using System.Threading.Tasks;
using System;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.API.Services.Interfaces;
using System.Linq;
using ZaldaTix.Shared.Contract.Models;
using System.Collections.Generic;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.Models;
using Microsoft.EntityFrameworkCore;

namespace ZaldaTix.Shared.API.Services
{
    public class VoidCompReasonService : IVoidCompReasonService
    {
        private readonly DefaultDbContext _dbContext;

        public VoidCompReasonService(DefaultDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public async Task<VoidCompReasonContract> CreateVoidCompReason(VoidCompReasonContract contract)
        {
            // A contract counts as a duplicate only when its id already matches a stored reason.
            // When no stored reason matches, the new reason is added.
            var model = _dbContext.VoidReasons.Where(v => v.VoidCompReasonID == contract.VoidCompReasonID).FirstOrDefault();
            if (model != null)
            {
                throw new HttpResponseException(ErrorType.Validation, "Void/Comp reason already created.", null, 400);
            } 
            var newReason = contract.MapToModel<VoidCompReason>();
            _dbContext.VoidReasons.Add(newReason);
            await _dbContext.SaveChangesAsync();
            return newReason.MapToContract<VoidCompReasonContract>();
        }

        public async Task DeleteVoidReasons(List<Guid> ids)
        {
            // Ids with no matching reason are skipped. All soft deletes go into one save at the
            // end, so they are committed together.
            ids.ToList().ForEach((id)=>{
                var reason = _dbContext.VoidReasons.Where(a => id == a.VoidCompReasonID).FirstOrDefault();
                if(reason != null)
                {
                    reason.SoftDelete();
                }
            });
            await _dbContext.SaveChangesAsync();
        }

        public async Task<VoidCompReasonContract> GetVoidReason(Guid id)
        {
            var model = await _dbContext.VoidReasons.FirstOrDefaultAsync(v => v.VoidCompReasonID == id);
            if (model == null)
            {
                throw new NotFoundException("Void/Comp not found.");
            }
            return model.MapToContract<VoidCompReasonContract>();
        }

        public Task<List<VoidCompReasonContract>> GetVoidReasons()
        {
            // The null check only trips when the VoidReasons set itself is null. An empty table
            // yields an empty list and does not throw NotFoundException.
            var model = _dbContext.VoidReasons?.MapToContracts<VoidCompReasonContract>().ToList() ?? null;
            if (model == null)
            {
                throw new NotFoundException("Void/Comp not found.");
            }
             return Task.FromResult(model);
        }

        public async Task<VoidCompReasonContract> UpdateVoidReason(Guid voidReasonId, VoidCompReasonContract contract)
        {
            // The reason is loaded with tracking. Update then marks all of its columns as modified
            // for the save.
            var model = _dbContext.VoidReasons.Where(v => v.VoidCompReasonID == voidReasonId).FirstOrDefault();
            if (model == null)
            {
                throw new NotFoundException("Void/Comp reason not found."); 
            }
            contract.MapToModel(model);
            _dbContext.VoidReasons.Update(model);
            await _dbContext.SaveChangesAsync();
            return model.MapToContract<VoidCompReasonContract>();
        }
    }
}
