/*
 * Records time-clock punches for a user and reports the state of that user's current shift. Create
 * asks GetTimeClockDetail for the latest status and the break settings, checks the requested punch
 * against a small state machine, and inserts a punch stamped with the current time.
 * GetTimeClockDetail loads the punches from the user's most recent ClockIn onward, sorted by
 * ClockTime. It also reads the global time-clock flag, the user's role exemptions and the shared
 * settings. It can fold those punches into work, break and meal-break totals through
 * CalculateTotalTime, whose results depend on that ordering.
 */
using System;
using System.Collections.Generic;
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
    public class TimeClockService : DataRepositoryBase<TimeClock>, ITimeClockService
    {
        private readonly DefaultDbContext _dbContext;
        private readonly ILogService _logService;

        private readonly ITimeClockSettingService _timeClockSettingService;
        public TimeClockService(
            DefaultDbContext dbContext,
            ITimeClockSettingService timeClockSettingService,
            ILogService logService)
            : base(dbContext,
                  e => e.TimeClocks,
                  e => e.TimeClockId,
                  (e, id) => e.TimeClockId = id)
        {
            _dbContext = dbContext;
            _logService = logService;
            _timeClockSettingService = timeClockSettingService;
        }

        public async Task<IList<TimeClockContract>> Search(DataRequest<TimeClock> dataRequest)
        {
            var result = await GetEntitiesAsync(dataRequest);
            return result.MapToContracts<TimeClockContract>().ToList();
        }

        public async Task<TimeClockContract> Create(TimeClockContract contract)
        {
            // Only LatestStatus and the two break flags are used here, so the totals are skipped
            // by passing false; the settings lookup inside can still insert a default settings
            // row.
            var timeClock = await GetTimeClockDetail(contract.ApplicationUserId, false);
            // Clocking is allowed only when the first operational settings row has TimeClock set;
            // with no row at all the null-coalescing makes it false, and the per-role exemption
            // computed by GetTimeClockDetail is not looked at here.
            var operationalSetting = _dbContext.OperationalSettings.FirstOrDefault();
            if (!(operationalSetting?.TimeClock ?? false))
            {
                throw new HttpResponseException(ErrorType.Validation, "Not allow to clock in.", null, (int)System.Net.HttpStatusCode.BadRequest);
            }
            // Không dùng meal break => ko được clock meal break
            if (!timeClock.UseMealBreak && contract.Type == TimeClockType.MealBreakStart)
            {
                throw new HttpResponseException(ErrorType.Validation, "Not allow to Start Meal Break.", null, (int)System.Net.HttpStatusCode.BadRequest);
            }
            // Không dùng break => ko được cho break
            if (!timeClock.UseBreak && contract.Type == TimeClockType.BreakStart)
            {
                throw new HttpResponseException(ErrorType.Validation, "Not allow to Start Break.", null, (int)System.Net.HttpStatusCode.BadRequest);
            }
            // The last punch in the current window decides which punch types may follow; a user
            // with no ClockIn on record has status ClockOut and so can only ClockIn.
            switch (timeClock.LatestStatus)
            {
                case TimeClockType.ClockOut:
                    if (contract.Type != TimeClockType.ClockIn)
                    {
                        throw new HttpResponseException(ErrorType.Validation, "Please Clock in before.", null, (int)System.Net.HttpStatusCode.BadRequest);
                    }
                    break;
                // After ClockIn anything but ClockIn, BreakEnd or MealBreakEnd passes, so ClockOut
                // or either break start is accepted.
                case TimeClockType.ClockIn:
                    if (contract.Type == TimeClockType.ClockIn)
                    {
                        throw new HttpResponseException(ErrorType.Validation, "Already Clock in.", null, (int)System.Net.HttpStatusCode.BadRequest);
                    }
                    if (contract.Type == TimeClockType.BreakEnd || contract.Type == TimeClockType.MealBreakEnd)
                    {
                        throw new HttpResponseException(ErrorType.Validation, "Please start break before end break.", null, (int)System.Net.HttpStatusCode.BadRequest);
                    }
                    break;
                // An open break may only be ended or cut short by ClockOut; starting a meal break
                // during it is refused.
                case TimeClockType.BreakStart:
                    if (contract.Type != TimeClockType.BreakEnd && contract.Type != TimeClockType.ClockOut)
                    {
                        throw new HttpResponseException(ErrorType.Validation, "Please start break before end break.", null, (int)System.Net.HttpStatusCode.BadRequest);
                    }
                    break;
                case TimeClockType.MealBreakStart:
                    if (contract.Type != TimeClockType.MealBreakEnd && contract.Type != TimeClockType.ClockOut)
                    {
                        throw new HttpResponseException(ErrorType.Validation, "Please start meal break before end meal break.", null, (int)System.Net.HttpStatusCode.BadRequest);
                    }
                    break;
                // After either kind of break ends the same rule applies: ClockOut or a new break
                // start is accepted, while a second end or a ClockIn is refused.
                case TimeClockType.MealBreakEnd:
                    if (contract.Type == TimeClockType.BreakEnd || contract.Type == TimeClockType.MealBreakEnd || contract.Type == TimeClockType.ClockIn)
                    {
                        throw new HttpResponseException(ErrorType.Validation, "Please start meal break before end break.", null, (int)System.Net.HttpStatusCode.BadRequest);
                    }
                    break;
                case TimeClockType.BreakEnd:
                    if (contract.Type == TimeClockType.BreakEnd || contract.Type == TimeClockType.MealBreakEnd || contract.Type == TimeClockType.ClockIn)
                    {
                        throw new HttpResponseException(ErrorType.Validation, "Please start break before end break.", null, (int)System.Net.HttpStatusCode.BadRequest);
                    }
                    break;
                default:
                    // No action taken
                    break;

            }
            // The punch is stamped with the time it is recorded.
            var timeClockEntity = new TimeClock
            {
                ClockTime = DateTimeOffset.Now,
                Type = contract.Type,
                ApplicationUserId = contract.ApplicationUserId
            };
            // Mapping happens after the insert, so the returned contract reflects the saved
            // entity.
            await CreateEntityAsync(timeClockEntity);
            return timeClockEntity.MapToContract<TimeClockContract>();
        }

        /// <summary>
        /// Sums the time between each start-type punch and the next end-type punch in a list that
        /// must already be sorted by ClockTime. For example, take ClockIn 09:00, BreakStart 10:00,
        /// BreakEnd 10:15 and ClockOut 12:00. That gives 3h for ClockIn to ClockOut and 15m for
        /// BreakStart to BreakEnd or ClockOut.
        /// </summary>
        private TimeSpan CalculateTotalTime(List<TimeClock> timeClocks, List<TimeClockType> startType, List<TimeClockType> endType)
        {
            if (timeClocks.Count == 0)
            {
                return new TimeSpan(0);
            }

            DateTimeOffset? startWork = null;
            TimeSpan totalWork = new TimeSpan(0);

            timeClocks.ForEach(time =>
           {
               if (startType.Contains(time.Type))
               {
                   // A later start before any end replaces the earlier one, so only the most
                   // recent start of an interval counts.
                   startWork = time.ClockTime;
               }

               if (endType.Contains(time.Type))
               {
                   // An end with no pending start, such as a ClockOut after a break already
                   // closed, adds zero; clearing startWork afterwards keeps one start from being
                   // counted twice.
                   totalWork = totalWork + (startWork.HasValue ? time.ClockTime - startWork.Value : new TimeSpan(0));
                   startWork = null;
               }

           });

            // An interval still open at the end of the list runs up to the current moment, so a
            // user clocked in at 09:00 and checked at 11:30 shows 2h30m worked.
            if (startWork.HasValue)
            {
                totalWork = totalWork + (DateTimeOffset.Now.UtcDateTime - startWork.Value);
            }
            return totalWork;
        }

        public async Task<TimeClockInfoContract> GetTimeClockDetail(Guid userId, bool calTotalTime = true)
        {
            // The window begins at the most recent ClockIn by ClockTime; punches before it belong
            // to earlier shifts and are ignored.
            var latestClockIn = _dbContext.TimeClocks.Where(t => t.ApplicationUserId == userId && t.Type == TimeClockType.ClockIn).OrderBy(a => a.ClockTime).LastOrDefault();
            List<TimeClock> timeClocks = new List<TimeClock>();
            if (!(latestClockIn is null))
            {
                // The >= keeps the ClockIn itself as the first entry. After a ClockOut the window
                // still holds that finished shift, and its last entry makes the status ClockOut.
                timeClocks = _dbContext.TimeClocks.Where(t => t.ApplicationUserId == userId && t.ClockTime >= latestClockIn.ClockTime).OrderBy(t => t.ClockTime).ToList();
            }

            // Missing operational settings count as the time clock being off.
            var requiredTimeClock = _dbContext.OperationalSettings.FirstOrDefault()?.TimeClock ?? false;

            // Kiểm tra nếu role được cho phép miễn timeclock
            var roles = _dbContext.UserRoles.Include(a => a.Role).Where(a => a.UserId == userId).ToList();
            // One exempt role is enough to lift the requirement for the user.
            var excludedTimeClock = roles.Any(a => a.Role.ExcludedTimeClock == true);
            // Get inserts a default settings row when none exists, so this read can write.
            var setting = await _timeClockSettingService.Get();
            // LatestStatus falls back to ClockOut when the user has never clocked in.
            var timeClockInfoContract = new TimeClockInfoContract
            {
                IsRequiredTimeClock = requiredTimeClock && !excludedTimeClock,
                LatestStatus = timeClocks.LastOrDefault()?.Type ?? TimeClockType.ClockOut,
                UseMealBreak = setting.MealBreakClockOut,
                UseBreak = setting.BreakClockOut,
                InactivityTimeout = setting.AutoClockOutMinutes,
            };
            if (calTotalTime)
            {
                // Work spans ClockIn to ClockOut. Break and meal-break intervals also close at
                // ClockOut, so a break left open at clock-out ends there instead of running on.
                var totalWork = CalculateTotalTime(timeClocks, new List<TimeClockType> { TimeClockType.ClockIn }, new List<TimeClockType> { TimeClockType.ClockOut });
                var totalBreakStart = CalculateTotalTime(timeClocks, new List<TimeClockType> { TimeClockType.BreakStart }, new List<TimeClockType> { TimeClockType.ClockOut, TimeClockType.BreakEnd });
                var totalMealBreakStart = CalculateTotalTime(timeClocks, new List<TimeClockType> { TimeClockType.MealBreakStart }, new List<TimeClockType> { TimeClockType.ClockOut, TimeClockType.MealBreakEnd });
                timeClockInfoContract.LatestStatusTime = timeClocks.LastOrDefault()?.ClockTime.UtcDateTime;
                // The window starts with the latest ClockIn, so this is that punch's time in UTC.
                timeClockInfoContract.ShiftStartTime = timeClocks.FirstOrDefault(a => a.Type == TimeClockType.ClockIn)?.ClockTime.UtcDateTime;
                // Breaks are taken out of the clocked span, so 3h worked with a 15m break shows
                // 02.45.00. The hh specifier holds only the hours part, so spans of a day or more
                // lose their days; 25h prints as 01.00.00.
                timeClockInfoContract.TotalTimeWorkTime = (totalWork - totalMealBreakStart - totalBreakStart).ToString(@"hh\.mm\.ss");
                timeClockInfoContract.TotalBreakTime = totalBreakStart.ToString(@"hh\.mm\.ss");
                timeClockInfoContract.TotalMealBreakTime = totalMealBreakStart.ToString(@"hh\.mm\.ss");
            }
            return timeClockInfoContract;
        }
    }
}
