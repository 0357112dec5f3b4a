/*
 * Manages one-time numeric setup codes that let a location be set up. GenerateSetupCode replaces
 * any unfinished code for a location with a fresh six-digit one that expires after a given number
 * of seconds. ValidateSetupCode looks up an unfinished code: while it is unexpired, it returns the
 * location and company tenant IDs; once it has expired, it deletes it. ClearCompleteSetupCode then
 * marks the record complete, after which no new code can be generated for that location. Get and
 * GetAll read the stored records as contracts.
 */
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace ZaldaTix.Shared.API.Services
{
    public class LocationSetupService : ILocationSetupService
    {
        private readonly DefaultDbContext _dbContext;
        private readonly IDefaultDbContextInitializer _dbContextInitializer;
        private readonly ITenantIdentifierService _tenantIdentifierService;
        public LocationSetupService(DefaultDbContext defaultDbContext, ITenantIdentifierService tenantIdentifierService, IDefaultDbContextInitializer dbContextInitializer)
        {
            _dbContext = defaultDbContext;
            _tenantIdentifierService = tenantIdentifierService;
            _dbContextInitializer = dbContextInitializer;
        }

        /// <summary>
        /// generate setup code for location setup includes delete pervious if not setup complete
        /// </summary>
        /// <param name="locationID"></param>
        /// <param name="expire_duration_second"></param>
        /// <returns></returns>
        /// <exception cref="InvalidActionException"></exception>
        public async Task<LocationSetupsContract> GenerateSetupCode(Guid locationID, int expire_duration_second = 300)
        {
            // Only the first record for the location is checked: a completed one blocks new codes,
            // and an unfinished one, expired or not, is deleted before the new one is created.
            var locationSetupCode = await _dbContext.LocationSetups.FirstOrDefaultAsync(i => i.LocationID == locationID);
            if (locationSetupCode != null)
            {
                if (locationSetupCode.SetupComplete)
                    throw new InvalidActionException("Unable to generate new code this location has been setup.");
                else
                    await RemoveLocationSetups(locationSetupCode);
            }
            // The new record is tied to the tenant identifier whose LocationID is this location;
            // with none, the method throws and nothing is added.
            var tenantID = (await _dbContext.TenantIdentifiers.FirstOrDefaultAsync(i => i.LocationID == locationID))?.TenantIdentifierID
                ?? throw new InvalidActionException("Unable to find Location");
            // With the default of 300 seconds, a code created at time T expires at T plus five
            // minutes; CodeExpireAt uses local time, as does the comparison in ValidateSetupCode.
            locationSetupCode = new LocationSetups()
            {
                LocationID = locationID,
                Code = GenerateRandomCode(6),
                SetupCompleteAt = null,
                CodeExpireAt = DateTimeOffset.Now.AddSeconds(Convert.ToDouble(expire_duration_second)),
                TenantIdentifierID = tenantID
            };

            // The earlier removal was already saved by RemoveLocationSetups outside this
            // transaction, so a rollback here only undoes the insert.
            using var transaction = _dbContext.Database.BeginTransaction();
            try
            {
                _dbContext.LocationSetups.Add(locationSetupCode);
                await _dbContext.SaveChangesAsync();
                await transaction.CommitAsync();
                return locationSetupCode.MapToContract<LocationSetupsContract>();
            }
            catch (Exception e)
            {
                await transaction.RollbackAsync();
                throw e;
            }
        }
        /// <summary>
        /// validated setup code and return app setting if found
        /// </summary>
        /// <param name="Code"></param>
        /// <returns></returns>
        public async Task<AppSetupContract> ValidateSetupCode(string Code)
        {
            // Completed records are skipped, so a code that was already used gets IsValid false
            // exactly like an unknown code.
            var locationSetup = await _dbContext.LocationSetups.FirstOrDefaultAsync(i => i.Code == Code && !i.SetupComplete);
            if (locationSetup == null) return new AppSetupContract() { IsValid = false };
            var tenantIdentifiers = await _tenantIdentifierService.GetAllTenantIdentifiersOfLocation(locationSetup.LocationID);
            // SingleOrDefault throws if the location has more than one tenant identifier with a
            // LocationID, or more than one without; the one with a LocationID is the location's
            // own, and the one without supplies the company.
            var locationTenantIdentifier = tenantIdentifiers.SingleOrDefault(c => c.LocationID != null);
            var companyTenantIndetifier = tenantIdentifiers.SingleOrDefault(c => c.LocationID == null);
            if (locationSetup != null)
            {
                // CompareTo above zero means the expiry is still in the future; at or after the
                // expiry the record is deleted and the caller gets IsValid false, so that code can
                // never validate again.
                if (locationSetup.CodeExpireAt.CompareTo(DateTimeOffset.Now) > 0)
                {
                    return new AppSetupContract()
                    {
                        LocationSetupID = locationSetup.LocationSetupID,
                        LocationID = locationSetup.LocationID,
                        LocationTenantIdentifierID = locationTenantIdentifier.TenantIdentifierID,
                        CompanyID = companyTenantIndetifier.CompanyID.Value,
                        CompanyTenantIdentifierID = companyTenantIndetifier.TenantIdentifierID,
                        IsValid = true
                    };
                }
                else
                {
                    //if code already expired, remove setup code entity
                    await RemoveLocationSetups(locationSetup);
                }

            }
            return new AppSetupContract() { IsValid = false };
        }

        /// <summary>
        /// Clear setup code for the corresponded locationSetupID
        /// setup code marked as complete
        /// </summary>
        /// <param name="locationSetupID"></param>
        public async Task<bool> ClearCompleteSetupCode(Guid locationSetupID)
        {

            // The record is marked rather than deleted, so GenerateSetupCode later refuses new
            // codes for the location and GetAll lists it; an unknown ID throws instead of
            // returning false.
            var locationSetup = await _dbContext.LocationSetups.FirstOrDefaultAsync(i => i.LocationSetupID == locationSetupID);
            if (locationSetup != null)
            {
                locationSetup.SetupComplete = true;
                locationSetup.SetupCompleteAt = DateTimeOffset.Now;
                await _dbContext.SaveChangesAsync();
                return true;
            }
            throw new InvalidActionException("Can't find matching locationSetupID");

        }

        public async Task<LocationSetupsContract> Get(Guid id)
        {
            // The id is matched against LocationID, not LocationSetupID; the result is null when
            // the location has no record.
            return await _dbContext.LocationSetups.Where(i => i.LocationID == id).SelectTo<LocationSetups, LocationSetupsContract>().FirstOrDefaultAsync();
        }
        /// <summary>
        /// remove LocationSetups
        /// </summary>
        /// <param name="locationSetup"></param>
        /// <returns></returns>
        private async Task RemoveLocationSetups(LocationSetups locationSetup)
        {
            _dbContext.Remove(locationSetup);
            await _dbContext.SaveChangesAsync();
        }

        private string GenerateRandomCode(int len = 6)
        {
            // For len 6, min is 100000 and max is 999999; GetInt32 excludes its upper bound, hence
            // max + 1, which gives a random six-digit number with no leading zero. From len 10 up,
            // the value no longer fits in Int32 and Convert.ToInt32 throws.
            var min = Convert.ToInt32(Math.Pow(10, len - 1));
            var max = Convert.ToInt32(Math.Pow(10, len) - 1);
            var randomNumber = max > min ? RandomNumberGenerator.GetInt32(min, max + 1) : min;
            return randomNumber.ToString();
        }

        public Task<List<LocationSetupsContract>> GetAll()
        {
            // Query filters are bypassed, so every completed record is listed even where a filter
            // would hide it; the results are not tracked.
            return _dbContext.LocationSetups.AsNoTracking().IgnoreQueryFilters().Where(i=>i.SetupComplete).SelectTo<LocationSetups, LocationSetupsContract>().ToListAsync();
        }
    }
}
