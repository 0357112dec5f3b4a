/*
 * Declares the contracts the local API's services are used through: a client for calls to the
 * cloud, interfaces for database transfer, setup, and local company and location creation, and two
 * enums for setup. DataTransferService, LocalCompanyService and LocalLocationService implement
 * three of these interfaces, and DataTransferService calls the cloud through ICloudHttpClient once
 * an import finishes.
 */
using Grpc.Core;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using IOUtil = System.IO;
using ZaldaTix.Local.Common;
using ZaldaTix.Shared.ImportExport;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using System.Security.Cryptography;
using ZaldaTix.Shared.Data.DataContexts;
using MapperExtensions = ZaldaTix.Shared.Contract.MapperExtensions;
using ZaldaTix.Shared.Data.Models;
using System.Security.Cryptography.X509Certificates;
using Serilog;
using ZaldaTix.Shared.API;

namespace ZaldaTix.Local.API
{
    public interface ICloudHttpClient
    {
        /// <summary>
        /// DataTransferService passes a relative path with a query string here and awaits a bool
        /// result that it then ignores.
        /// </summary>
        Task<T> GetAsync<T>(string requestURL);
        Task<TOutput> PostAsync<T, TOutput>(string requestURL, T param);
        Task PostAsync(string requestURL);
        Task PutAsync<T>(string requestURL, T param);
    }
}

namespace ZaldaTix.Local.API.Services
{
    public interface IDataTransferService
    {
        /// <summary>
        /// DataTransferService returns false at once when another transfer is already running and
        /// true once the import is committed; failures reach the caller as exceptions.
        /// </summary>
        Task<bool> TransferDatabase(Stream zipFile, DbExportReady dbExportReady);
    }
    public interface ISetupService
    {
        Task SetCloudURL(string cloudURL);

        Task SetDataStreamURL(string url);

        Task ClaimLocation(string locationKey);

        Task<string> PrepareInitialDatabase();

        /// <summary>
        /// Callers that omit the mode get ModeSetup.Default, as they do for LocalSetup.
        /// </summary>
        Task<AppSetupContract> ValidateSetupCodeLocalSide(string code, ModeSetup modeSetup = ModeSetup.Default);

        Task LocalSetup(Guid locationID, ModeSetup modeSetup = ModeSetup.Default);

        Task<AppSetupContract> GetInfoFromCloud(string code);

        string GetDataSyncStatus();
        bool IsSetup();

        void SetTenantIndentifierSetting(TenantIdentifierSetting setting);
        void SetEnableDataSync(bool value);
        void SetEnableMessageQueue(bool value);
    }

    public interface ILocalCompanyService
    {
        Task<CompanyContract> Create(CompanyContract contract);
    }

    public interface ILocalLocationService
    {
        Task<LocationContract> Create(LocationContract contract);
    }

    /// <summary>
    /// Each member has an explicit number, so its stored or transmitted value stays the same if
    /// members are reordered.
    /// </summary>
    public enum ModeSetup
    {
        Development = 0,
        Default = 1,
        Production= 2,
    }

    public enum SetupType
    {
        Offline = 0,
        Online = 1
    }
}
