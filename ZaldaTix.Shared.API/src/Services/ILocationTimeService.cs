/*
 * Declares access to a location's schedule: reading its hours, reading its days of week, and
 * updating days of week from an array of contracts, which returns a list.
 */
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface ILocationTimeService
    {
        Task<List<LocationTimeScheduleHourContract>> GetHoursFromLocation(Guid locationID);
        Task<List<LocationTimeScheduleDaysOfWeekContract>> UpdateWithRequest(Guid locationID, LocationTimeScheduleDaysOfWeekContract[] contracts);
        Task<List<LocationTimeScheduleDaysOfWeekContract>> GetDayOfWeekFromLocation(Guid locationID);
    }
}
