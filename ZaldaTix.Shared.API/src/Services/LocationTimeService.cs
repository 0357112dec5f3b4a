/*
 * Reads and rewrites a location's weekly schedule: day-of-week entries and the opening hours under
 * each. Every method first resolves the tenant identifier whose LocationID matches the location
 * and throws when there is none; queries and new rows are scoped by that tenant identifier's ID.
 * UpdateWithRequest brings the stored days and hours in line with the request. It soft-deletes
 * what the request omits, adds what has no ID match and maps the rest. It then saves once and
 * returns the result of GetDayOfWeekFromLocation.
 */
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace ZaldaTix.Shared.API.Services
{
    public class LocationTimeService : ILocationTimeService
    {
        private readonly DefaultDbContext _dbContext;
        public LocationTimeService(DefaultDbContext dbContext)
        {
            _dbContext = dbContext;
        }
        /// <summary>
        /// get location time schedule hours by location id
        /// </summary>
        /// <param name="locationID"></param>
        /// <returns></returns>
        /// <exception cref="InvalidActionException"></exception>
        public async Task<List<LocationTimeScheduleHourContract>> GetHoursFromLocation(Guid locationID)
        {
            var tenantIdentifier = await _dbContext.TenantIdentifiers.FirstOrDefaultAsync(i => i.LocationID == locationID);
            if (tenantIdentifier == null) throw new InvalidActionException("Unable to find Location");
            // A null IsDeleted counts as not deleted, so only rows flagged true are left out.
            return await _dbContext.LocationTimeScheduleHours
                .Where(i => i.TenantIdentifierID == tenantIdentifier.TenantIdentifierID && !(i.IsDeleted ?? false))
                .SelectTo<LocationTimeScheduleHour, LocationTimeScheduleHourContract>().ToListAsync();
        }

        /// <summary>
        /// get location time schedule day of week by location id
        /// </summary>
        /// <param name="locationID"></param>
        /// <returns></returns>
        /// <exception cref="InvalidActionException"></exception>
        public async Task<List<LocationTimeScheduleDaysOfWeekContract>> GetDayOfWeekFromLocation(Guid locationID)
        {
            var tenantIdentifier = await _dbContext.TenantIdentifiers.FirstOrDefaultAsync(i => i.LocationID == locationID);
            if (tenantIdentifier == null) throw new InvalidActionException("Unable to find Location");
            // Days under a user-defined period are left out, so only the regular weekly schedule
            // is returned.
            return await _dbContext.LocationTimeScheduleDaysOfWeeks.Include(i=>i.LocationTimePeriod)
                .Where(i => i.TenantIdentifierID == tenantIdentifier.TenantIdentifierID && !i.LocationTimePeriod.IsUserDefinedPeriod)
                .SelectTo<LocationTimeScheduleDaysOfWeek, LocationTimeScheduleDaysOfWeekContract>().ToListAsync();
        }
        /// <summary>
        /// update time schedule day of week with request
        /// </summary>
        /// <param name="locationID"></param>
        /// <param name="contracts"></param>
        /// <returns></returns>
        /// <exception cref="InvalidActionException"></exception>
        public async Task<List<LocationTimeScheduleDaysOfWeekContract>> UpdateWithRequest(Guid locationID, LocationTimeScheduleDaysOfWeekContract[] contracts)
        {
            var tenantIdentifier = await _dbContext.TenantIdentifiers.FirstOrDefaultAsync(i => i.LocationID == locationID);
            if (tenantIdentifier == null) throw new InvalidActionException("Unable to find Location");

            // New days are placed under the period named Standard; if no such period exists,
            // adding a new day fails on the null value.
            var periodStandard = await _dbContext.LocationTimePeriods.FirstOrDefaultAsync(i => i.Name == "Standard");

            // All of the tenant's days are loaded with their hours, including those under
            // user-defined periods, which GetDayOfWeekFromLocation never returns.
            var dayOfWeeks = await _dbContext.LocationTimeScheduleDaysOfWeeks.Include(i=>i.LocationTimeScheduleHours)
                .Where(i => i.TenantIdentifierID == tenantIdentifier.TenantIdentifierID)
                .ToListAsync();
            
            // Days are matched by ID. With stored days A, B and C and a request holding A and D, B
            // and C are soft-deleted together with their hours, A is updated and D is added;
            // omitted user-defined-period days are soft-deleted too.
            dayOfWeeks.Where(i => !contracts.Any(j => j.LocationTimeScheduleDaysOfWeekID == i.LocationTimeScheduleDaysOfWeekID))
                .ToList().ForEach(i =>
                {
                    i.SoftDelete();
                    i.LocationTimeScheduleHours.ToList().ForEach(j => j.SoftDelete());
                });


            //create or update
            contracts.ToList().ForEach(i =>
            {
                var foundExisting = dayOfWeeks.Where(j => i.LocationTimeScheduleDaysOfWeekID == j.LocationTimeScheduleDaysOfWeekID).FirstOrDefault();
                if (foundExisting == null)
                {
                    // The whole request day, hours included, is mapped into a new entity; its
                    // period and tenant are set here rather than taken from the request, and each
                    // new hour gets the same tenant.
                    var newEntity = i.MapToModel<LocationTimeScheduleDaysOfWeek>();
                    newEntity.LocationTimePeriodID = periodStandard.LocationTimePeriodID;
                    newEntity.TenantIdentifierID = tenantIdentifier.TenantIdentifierID;
                    
                    newEntity.LocationTimeScheduleHours.ToList().ForEach(a => { 
                        a.TenantIdentifierID = tenantIdentifier.TenantIdentifierID; });
                    _dbContext.Add(newEntity);
                    // This return leaves only the current ForEach callback, skipping the mapping
                    // below, which needs a stored day.
                    return;
                }
                else
                {
                    var currHours = foundExisting.LocationTimeScheduleHours.ToList();
                    var updateHours = i.LocationTimeScheduleHours.ToList();

                    // Stored hours whose IDs are absent from the request are soft-deleted, not
                    // removed.
                    currHours.Where(j=>!updateHours.Any(k => j.LocationTimeScheduleHourID == k.LocationTimeScheduleHourID)).ToList().ForEach(j => {j.SoftDelete(); }); //delete if user remove
                    updateHours.ForEach(j => {
                        var existingHour = currHours.Where(k => k.LocationTimeScheduleHourID == j.LocationTimeScheduleHourID).FirstOrDefault();

                        // Request hour values are copied onto the stored hour that has the same
                        // ID; an hour with no stored match is added to the day.
                        if (existingHour == null)
                            _dbContext.Add(new LocationTimeScheduleHour { LocationTimeScheduleDaysOfWeekID = foundExisting.LocationTimeScheduleDaysOfWeekID,
                                TenantIdentifierID = tenantIdentifier.TenantIdentifierID, OpenTime = j.OpenTime, CloseTime = j.CloseTime, LastDeliveryOrderTime = j.LastDeliveryOrderTime });
                        else
                            j.MapToModel(existingHour);
                    });
                    
                }
                // The day's own fields are mapped last, after its hours have been processed; the
                // mapping replaces the hour list with copies, so the tracked hours are put back.
                var trackedHours = foundExisting.LocationTimeScheduleHours.ToList();
                i.MapToModel(foundExisting);
                foundExisting.LocationTimeScheduleHours = trackedHours;
            });
            // Every add, soft-delete and mapped change is written in this one SaveChangesAsync
            // call.
            await _dbContext.SaveChangesAsync();
            // Reading back through GetDayOfWeekFromLocation returns the stored state, without
            // user-defined-period days.
            return await GetDayOfWeekFromLocation(locationID);
        }
    }
}
