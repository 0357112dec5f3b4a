/*
 * Keeps a single time-clock settings record and the per-role time-clock exemption flags. Get
 * returns the first stored settings record, inserting a default one through the private Create
 * when the table is empty, and attaches every application role. Update writes the settings and
 * then each listed role's ExcludedTimeClock flag.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Logging;
using ZaldaTix.Shared.Data.Models.Enums;
using ZaldaTix.Shared.Data.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Caching.Memory;
using ZaldaTix.Shared.Contract.Models;
using Microsoft.Extensions.Primitives;

namespace ZaldaTix.Shared.API.Services
{
    public class TimeClockSettingService : DataRepositoryBase<TimeClockSetting>, ITimeClockSettingService
    {
        private readonly DefaultDbContext _dbContext;
        private readonly ILogService _logService;

        public TimeClockSettingService(
            DefaultDbContext dbContext,
            ILogService logService)
            : base(dbContext,
                  e => e.TimeClockSettings,
                  e => e.TimeClockSettingId,
                  (e, id) => e.TimeClockSettingId = id)
        {
            _dbContext = dbContext;
            _logService = logService;
        }

        /// <summary>
        /// Inserts a settings record with no properties set in its initializer; only Get calls it,
        /// when no record exists.
        /// </summary>
        private async Task<TimeClockSettingContract> Create()
        {
            var timeClockSettingEntity = new TimeClockSetting
            {

            };
            await CreateEntityAsync(timeClockSettingEntity);
            return timeClockSettingEntity.MapToContract<TimeClockSettingContract>();
        }

        public async Task<int> Delete(Guid id)
        {
            return await DeleteEntitiesAsync(new Guid[] { id });
        }

        public async Task<TimeClockSettingContract> Get()
        {
            // Only the first record is used, so any further rows are ignored.
            var timecClockSettingContracts = await base.GetEntitiesAsync<TimeClockSettingContract>();
            var result = timecClockSettingContracts.FirstOrDefault();
            if (result == null)
            {
                result = await Create();
            }
            // Roles are attached on each call from all application roles, so callers see the
            // current exemption flags beside the settings.
            result.RoleContracts = _dbContext.ApplicationRoles.MapToContracts<ApplicationRoleContract>().ToList();
            return result;
        }

        public async Task<TimeClockSettingContract> Update(Guid id, TimeClockSettingContract contract)
        {
            var timeClockSettingEntity = await GetEntityAsync(id);
            if (timeClockSettingEntity == null)
            {
                throw new HttpResponseException(ErrorType.Validation, "Timeclock setting not found.", null, (int)System.Net.HttpStatusCode.BadRequest);
            }
            contract.MapToModel(timeClockSettingEntity);
            // The caller's id is written back after mapping so the update targets the record that
            // was looked up.
            timeClockSettingEntity.TimeClockSettingId = id;
            await UpdateEntityAsync(timeClockSettingEntity);
            // update role
            foreach (var role in contract.RoleContracts)
            {
                // Role ids with no matching role are skipped. Each change is saved on its own, so
                // a failure part-way leaves earlier roles already written.
                var roleEntity = _dbContext.ApplicationRoles.Where(a => a.Id == role.Id).FirstOrDefault();
                if (roleEntity == null) continue;
                roleEntity.ExcludedTimeClock = role.ExcludedTimeClock;
                await _dbContext.SaveChangesAsync();
            }
            var result = timeClockSettingEntity.MapToContract<TimeClockSettingContract>();
            // The returned roles are the caller's list, not reloaded from the database.
            result.RoleContracts = contract.RoleContracts;
            return result;
        }
    }
}
