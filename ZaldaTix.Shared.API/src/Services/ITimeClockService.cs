/*
 * Declares time clock records: creating an entry, reading a user's detail with a calTotalTime
 * flag, and searching through DataRequest<TimeClock>.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface ITimeClockService
    {
        Task<TimeClockContract> Create(TimeClockContract contract);

        Task<TimeClockInfoContract> GetTimeClockDetail(Guid userId, bool calTotalTime);

        Task<IList<TimeClockContract>> Search(DataRequest<TimeClock> dataRequest);
    }
}
