/*
 * Drives first-run setup of a local installation: it writes settings through AppSettingUpdater
 * (cloud and data-stream URLs, tenant identifiers, data-sync and message-queue flags), creates and
 * seeds the database, and reports whether setup is finished. The cloud path has two steps:
 * GetInfoFromCloud fetches an AppSetupContract for a setup code and caches it under one key, and
 * ValidateSetupCodeLocalSide later reads that cache entry, so it depends on the first call having
 * run within the cache's lifetime. LocalSetup is an offline path that takes tenant identifiers
 * from the local tenant identifier service and records a completed LocationSetups row. IsSetup
 * combines database reachability with the import status captured when the service was built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Local.API.Services;
using ZaldaTix.Shared.API.Services;
using Microsoft.Extensions.Caching.Memory;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Local.Common;
using Microsoft.Extensions.Options;

namespace ZaldaTix.Local.API
{
    public class SetupService : ISetupService
    {
        private readonly ICloudHttpClient _cloudHttpClient;
        private readonly DefaultDbContext _dbContext;
        private readonly IDefaultDbContextInitializer _dbContextInitializer;
        private readonly ITenantIdentifierService _tenantIdentifierService;
        private readonly IMemoryCache _cache;
        /// <summary>
        /// Captured once at construction from the options snapshot, so later writes to the stored
        /// status, such as the reset in IsSetup, are not seen by this instance.
        /// </summary>
        private readonly string _dataImportStatus;
        /// <summary>
        /// Shared cache key: GetInfoFromCloud writes the contract under it and
        /// ValidateSetupCodeLocalSide reads it back.
        /// </summary>
        private readonly string _setupContractCacheName = "APP_SETUP_DATA";

        public SetupService(
            ICloudHttpClient cloudHttpClient,
            DefaultDbContext dbContext,
            IDefaultDbContextInitializer dbContextInitializer,
            ITenantIdentifierService tenantIdentifierService,
            IMemoryCache memoryCache,
            IOptionsSnapshot<DataImportStatus> dataImportStatus)
        {
            _cloudHttpClient = cloudHttpClient;
            _dbContext = dbContext;
            _dbContextInitializer = dbContextInitializer;
            _tenantIdentifierService = tenantIdentifierService;
            _cache = memoryCache;
            _dataImportStatus = dataImportStatus.Value.Status;
        }

        /// <summary>
        /// Contains no await, so it runs synchronously; null or empty input is rejected before
        /// anything is persisted.
        /// </summary>
        public async Task SetCloudURL(string cloudURL)
        {
            if (string.IsNullOrEmpty(cloudURL))
            {
                throw new ModelInvalidException("Cloud URL must not be empty");
            }

            AppSettingUpdater.Update(new CloudApiSetting() { URL = cloudURL});
        }

        public async Task SetDataStreamURL(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ModelInvalidException("Data Stream must not be empty");
            }

            AppSettingUpdater.Update(new DataStreamSetting() { Url = url});
        }

        /// <summary>
        /// The cloud returns tenant identifiers for the claimed location; the entry with a
        /// LocationID is the location's and the one without is the company's. Exactly one of each
        /// is expected, because SingleOrDefault throws when a kind appears twice.
        /// </summary>
        public async Task ClaimLocation(string locationKey)
        {
            var companyLocationTenantIdentifier = await _cloudHttpClient
                .GetAsync<IList<TenantIdentifierContract>>($"api/locationapi/claimlocation?locationkey={Uri.EscapeDataString(locationKey)}");

            var tenantIdentifierLocation = companyLocationTenantIdentifier.SingleOrDefault(c => c.LocationID.HasValue);

            var tenantIdentifierCompany = companyLocationTenantIdentifier
                .SingleOrDefault(c => !c.LocationID.HasValue);

            AppSettingUpdater.Update(new TenantIdentifierSetting()
            {
                CompanyID = tenantIdentifierCompany.CompanyID.Value,
                LocationID = tenantIdentifierLocation.LocationID.Value,
                CompanyTenantID = tenantIdentifierCompany.TenantIdentifierID,
                LocationTenantID = tenantIdentifierLocation.TenantIdentifierID,
            });
        }

        /// <summary>
        /// A successful connection is taken to mean the database already exists, so this only
        /// proceeds against an unreachable database; creation runs before migrations are applied.
        /// </summary>
        public async Task<string> PrepareInitialDatabase()
        {
            if (_dbContext.Database.CanConnect())
            {
                throw new InvalidActionException("Unable to create initial database, it already exists");
            }

            _dbContextInitializer.EnsureCreated();
            await _dbContext.Database.MigrateAsync();
            return "Create inital database complete";
        }

        /// <summary>
        /// A null response is treated as an unknown code and throws; only a non-null contract is
        /// cached for the local validation step.
        /// </summary>
        public async Task<AppSetupContract> GetInfoFromCloud(string code)
        {
            var locationInfo = await _cloudHttpClient
                .GetAsync<AppSetupContract>($"api/setupCode/ValidateSetupCode?code={code}");
            if(locationInfo != null)
            {
                _cache.Set(_setupContractCacheName, locationInfo);
                return locationInfo;
            }

            throw new InvalidActionException("Not found location of setup code");
        }

        /// <summary>
        /// Acts only when a cached contract exists and reports IsValid; otherwise it returns the
        /// cached value, which may be null or invalid, without touching settings, the database or
        /// the cloud.
        /// </summary>
        public async Task<AppSetupContract> ValidateSetupCodeLocalSide(string code, ModeSetup modeSetup = ModeSetup.Default)
        {

            var appSetupData = _cache.Get<AppSetupContract>(_setupContractCacheName);

            if (appSetupData != null && appSetupData.IsValid)
            {
                var tenantIndentifierSetting = new TenantIdentifierSetting()
                {
                    CompanyID = appSetupData.CompanyID,
                    LocationID = appSetupData.LocationID,
                    CompanyTenantID = appSetupData.CompanyTenantIdentifierID,
                    LocationTenantID = appSetupData.LocationTenantIdentifierID,
                };
                SetTenantIndentifierSetting(tenantIndentifierSetting);
                SetEnableMessageQueue(true);

                try
                {
                    _dbContextInitializer.EnsureCreated();
                    await _dbContextInitializer.SeedCore(true);
                }
                catch (Exception ex)
                {
                    // Failures from creation or core seeding are rethrown as a 500 response
                    // carrying the original message.
                    throw new HttpResponseException(ErrorType.Unknown, "Unable to seed core data", ex.Message, 500);
                }

                // Demo data is seeded only in Default mode and sits outside the try, so its
                // exceptions propagate unwrapped.
                if (modeSetup == ModeSetup.Default)
                    await _dbContextInitializer.SeedDemo();

                // The password is cached under its own key and sent to the cloud; its alphabet is
                // letters and digits only, so it needs no escaping in the query string.
                var defaultCompressPassword = RandomCompressPassword();

                _cache.Set("ExtractPassword", defaultCompressPassword);

                await _cloudHttpClient
                    .PostAsync($"api/locationapi/ClaimLocationTest?locationId={appSetupData.LocationID}&compressPassword={defaultCompressPassword}");
            }

            return appSetupData;
        }

        /// <summary>
        /// Offline setup: data sync and the message queue are switched off before the tenant
        /// settings are written. As in ClaimLocation, exactly one location and one company
        /// identifier are expected.
        /// </summary>
        public async Task LocalSetup(Guid locationID, ModeSetup modeSetup = ModeSetup.Default)
        {
            var tenantIdentifiersOfLocation = await _tenantIdentifierService.GetAllTenantIdentifiersOfLocation(locationID);

            var locationTenantIdentifier = tenantIdentifiersOfLocation.SingleOrDefault(c => c.LocationID.HasValue);
            var companyTenantIdentifier = tenantIdentifiersOfLocation.SingleOrDefault(c => !c.LocationID.HasValue);

            var setting = new TenantIdentifierSetting()
            {
                CompanyID = companyTenantIdentifier.CompanyID.Value,
                LocationID = locationID,
                CompanyTenantID = companyTenantIdentifier.TenantIdentifierID,
                LocationTenantID = locationTenantIdentifier.TenantIdentifierID,
            };

            SetEnableDataSync(false);
            SetEnableMessageQueue(false);

            SetTenantIndentifierSetting(setting);

            // Seeding runs in a fixed order: core data, then the company, then the location that
            // belongs to it.
            _dbContextInitializer.EnsureCreated();
            await _dbContextInitializer.SeedCore(true, true);
            await _dbContextInitializer.SeedInitialCompany(setting.CompanyID.Value, true);
            await _dbContextInitializer.SeedInitialLocation(setting.CompanyID.Value, setting.LocationID.Value, true, true);
            
            // Demo seeding is awaited by blocking on the task rather than with await.
            if (modeSetup == ModeSetup.Default)
                _dbContextInitializer.SeedDemo().GetAwaiter().GetResult();

            // let's make application readt for user
            var locationSetup = new LocationSetups
            {
                LocationID = locationID,
                Code = "LocalSetup",
                SetupComplete = true,
                IsOnline = false,
                SetupCompleteAt = DateTimeOffset.Now,
                CodeExpireAt = DateTimeOffset.Now.AddSeconds(Convert.ToDouble(60)),
                TenantIdentifierID = locationTenantIdentifier.TenantIdentifierID
            };

            // The completion row is saved only after all seeding succeeds; if any seed step
            // throws, no row is written.
            _dbContext.LocationSetups.Add(locationSetup);
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Returns the status captured at construction, not the current stored value.
        /// </summary>
        public string GetDataSyncStatus()
        {
            return _dataImportStatus;
        }

        public void SetTenantIndentifierSetting(TenantIdentifierSetting setting)
        {
            AppSettingUpdater.Update(setting);
        }

        public void SetEnableDataSync(bool value)
        {
            AppSettingUpdater.SetDataSyncEnable(value);
        }

        public void SetEnableMessageQueue(bool value)
        {
            AppSettingUpdater.SetDataMessageEnable(value);
        }

        /// <summary>
        /// Reports setup as complete only when the database is reachable and the captured status is
        /// UpToDate.
        /// </summary>
        public bool IsSetup()
        {
            var canConnectDb = _dbContext.Database.CanConnect();

            // error we must block application then user should be see error page 

            if ( _dataImportStatus == DataImportStatus.Fail
                || _dataImportStatus == DataImportStatus.FileExpire
                || _dataImportStatus == DataImportStatus.DownloadFail)
            {
                SetEnableDataSync(false);
                SetEnableMessageQueue(false);
                // if fail follow event, we must not sync data again so we reset data status to NotSync
                AppSettingUpdater.UpdateDataStatus(new DataImportStatus() { Status = DataImportStatus.NotSync});
            }

            return canConnectDb && _dataImportStatus == DataImportStatus.UpToDate;
        }

        /// <summary>
        /// Builds a string of length characters, ten by default; Repeat supplies the alphabet once
        /// per position and each position picks one of its 36 characters through
        /// RandomNumberGenerator.GetInt32, which returns a value from 0 up to but not including the
        /// alphabet length.
        /// </summary>
        private string RandomCompressPassword(int length = 10)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            return new string(Enumerable.Repeat(chars, length)
              .Select(s => s[RandomNumberGenerator.GetInt32(s.Length)]).ToArray());
        }
    }
}
