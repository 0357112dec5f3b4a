/*
 * Reads and changes the operational setting, which is always taken from the first
 * OperationalSettings row. GetOperationalSetting loads that row with its Currency and maps it to a
 * contract. UpdateOperationalSetting needs the row to exist already. The two upsert methods share
 * MergeAndSaveChange, which creates a default row when none exists.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public class OperationalSettingService : DataRepositoryBase<OperationalSetting>, IOperationalSettingService
    {
        private readonly DefaultDbContext _dbContext;
        /// <summary>
        /// The base repository gets the table selector and the getter and setter for the
        /// OperationalSettingId key.
        /// </summary>
        public OperationalSettingService(DefaultDbContext dbContext) : base(dbContext, e => e.OperationalSettings, e => e.OperationalSettingId, (e, id) => e.OperationalSettingId = id)
        {
            _dbContext = dbContext;
        }
        public OperationalSettingContract GetOperationalSetting()
        {
            return _dbContext.OperationalSettings.Include(e => e.Currency).FirstOrDefault().MapToContract<OperationalSettingContract>();
        }

        public async Task<OperationalSettingContract> UpdateOperationalSetting(OperationalSettingContract contract)
        {
            var setting = _dbContext.OperationalSettings.FirstOrDefault();
            if (setting == null) throw new InvalidActionException("Operational Setting is not exist.");
            // Pin length is fixed once stored, so a contract with a different value is rejected
            // before anything is mapped onto the entity.
            if (contract.PinLength != setting.PinLength) throw new InvalidActionException("Not allow to update pin length.");
            contract.MapToModel(setting);
            await UpdateEntityAsync(setting);
            return setting.MapToContract<OperationalSettingContract>();
        }

        public Task UpsertGeneralSetting(GeneralSettingContract contract)
        {
            return MergeAndSaveChange(contract);
        }

        public Task UpsertServiceCharge(OperationalServiceChargeSettingContract contract)
        {
            return MergeAndSaveChange(contract);
        }
        /// <summary>
        /// Takes an untyped contract, so both general-setting and service-charge contracts go
        /// through the same mapping and save.
        /// </summary>
        private async Task MergeAndSaveChange(object contract)
        {
            var entity = await _dbContext.OperationalSettings.FirstOrDefaultAsync();
            if (entity == null)
            {
                entity = await DefaultBuilder.Build<OperationalSetting>(_dbContext);
                // Marking the built default as Added makes SaveChangesAsync insert it rather than
                // update it.
                _dbContext.Attach(entity).State = EntityState.Added;
            }
            contract.MapToModel(entity);
            await _dbContext.SaveChangesAsync();
        }
    }
}
