/*
 * Declares reading the service charge setting and a combined create-or-update keyed by id that
 * returns a contract.
 */
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IServiceChargeSettingService
    {

        Task<ServiceChargeSettingContract> GetServiceChargeSetting();

        Task<ServiceChargeSettingContract> CreateOrUpdateServiceChargeSetting(Guid id, ServiceChargeSettingContract contract);
    }
}
