/*
 * Declares operational settings: a synchronous read, an async update that returns a contract, and
 * upserts for the general and service-charge settings.
 */
using ZaldaTix.Shared.Contract.Models;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IOperationalSettingService
    {
        OperationalSettingContract GetOperationalSetting();
        Task<OperationalSettingContract> UpdateOperationalSetting(OperationalSettingContract contract);

        Task UpsertGeneralSetting(GeneralSettingContract contract);
        Task UpsertServiceCharge(OperationalServiceChargeSettingContract contract);
    }
}
