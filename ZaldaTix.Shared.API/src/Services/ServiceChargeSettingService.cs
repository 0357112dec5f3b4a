using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// The location's service charge setting, with the fulfillment types it applies to
    /// (ServiceChargeMutator looks the setting up through them).
    /// </summary>
    public class ServiceChargeSettingService : IServiceChargeSettingService
    {
        private readonly DefaultDbContext _dbContext;

        public ServiceChargeSettingService(DefaultDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        /// <summary>
        /// The first setting row; null when none exists yet.
        /// </summary>
        public async Task<ServiceChargeSettingContract> GetServiceChargeSetting()
        {
            return (await _dbContext.ServiceChargeSettings.AsNoTracking()
                .Include(e => e.ServiceChargeOrderFulfillmentTypes)
                .FirstOrDefaultAsync())
                .MapToContract<ServiceChargeSettingContract>();
        }

        /// <summary>
        /// The fulfillment types of the contract replace the stored ones: missing links are added,
        /// links no longer listed are soft-deleted.
        /// </summary>
        public async Task<ServiceChargeSettingContract> CreateOrUpdateServiceChargeSetting(Guid id, ServiceChargeSettingContract contract)
        {
            var setting = await _dbContext.ServiceChargeSettings.FirstOrDefaultAsync(e => e.ServiceChargeSettingID == id);
            if (setting == null)
            {
                setting = new ServiceChargeSetting { ServiceChargeSettingID = id == Guid.Empty ? Guid.NewGuid() : id };
                _dbContext.ServiceChargeSettings.Add(setting);
            }
            contract.ServiceChargeSettingID = setting.ServiceChargeSettingID;
            // Only the setting's own values are copied (SetValues reads the properties of the same
            // name); the links are written below.
            _dbContext.Entry(setting).CurrentValues.SetValues(contract);
            var fulfillmentTypes = contract.ServiceChargeOrderFulfillmentTypes;

            var oldLinks = await _dbContext.ServiceChargeOrderFulfillmentType
                .Where(e => e.ServiceChargeSettingID == setting.ServiceChargeSettingID)
                .ToDictionaryAsync(e => e.OrderFulfillmentTypeID);
            foreach (var fulfillmentTypeId in (fulfillmentTypes ?? new List<ServiceChargeOrderFulfillmentTypeContract>())
                .Select(e => e.OrderFulfillmentTypeID).Distinct())
            {
                if (!oldLinks.Remove(fulfillmentTypeId))
                {
                    _dbContext.ServiceChargeOrderFulfillmentType.Add(new ServiceChargeOrderFulfillmentType
                    {
                        ServiceChargeSettingID = setting.ServiceChargeSettingID,
                        OrderFulfillmentTypeID = fulfillmentTypeId
                    });
                }
            }
            oldLinks.Values.SoftDelete();
            await _dbContext.SaveChangesAsync();
            return (await _dbContext.ServiceChargeSettings.AsNoTracking()
                .Include(e => e.ServiceChargeOrderFulfillmentTypes)
                .FirstAsync(e => e.ServiceChargeSettingID == setting.ServiceChargeSettingID))
                .MapToContract<ServiceChargeSettingContract>();
        }
    }
}
