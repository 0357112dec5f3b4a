/*
 * Declares time clock settings: one parameterless read, an update by id that returns a contract,
 * and a delete by id that returns an int.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface ITimeClockSettingService
    {
        Task<TimeClockSettingContract> Get();

        Task<TimeClockSettingContract> Update(Guid id, TimeClockSettingContract contract);

        Task<int> Delete(Guid id);
    }
}
