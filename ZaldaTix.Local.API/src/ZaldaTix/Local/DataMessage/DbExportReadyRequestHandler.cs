/*
 * Reacts to a notice that a cloud database export is ready. It checks the reported error and the
 * expiry, may rewrite the download host, downloads the export and passes the stream to
 * IDataTransferService.TransferDatabase. Every outcome updates the import status through
 * AppSettingUpdater and writes a log entry. The method returns true only when the transfer itself
 * returns true. A deadline-exceeded RPC gives FileExpire, any other RPC error or thrown exception
 * gives Fail, and an expired link or a 404 gives DownloadFail.
 */
using Grpc.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using ZaldaTix.Local.API;
using ZaldaTix.Local.API.Services;
using ZaldaTix.Local.Common;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.DataMessage;
using ZaldaTix.Shared.Logging;
using ZaldaTix.Shared.ImportExport;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace ZaldaTix.Local.DataMessage
{
    public class DbExportReadyRequestHandler : IDataMessageHandler<(DbExportReady request, Exception ex)>
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly ILogService _logService;
        private readonly OverrideDownloadDBUrlSetting _overrideDBURLSetting;
        private IDataTransferService _dataTransferService { get; set; }
        public DbExportReadyRequestHandler(
            IServiceProvider serviceProvider,
            ILogService logService,
            IDataTransferService dataTransferService,
            IOptions<OverrideDownloadDBUrlSetting> overrideDBURLSetting
            )
        {
            _serviceProvider = serviceProvider;
            _logService = logService;
            _dataTransferService = dataTransferService;
            _overrideDBURLSetting = overrideDBURLSetting.Value;
        }

        /// <summary>
        /// The tuple carries the export notice together with any error raised while waiting for it.
        /// </summary>
        public virtual async Task<bool> Handler(string channelName, (DbExportReady, Exception) data)
        {
            var (request, ex) = data;

            Console.WriteLine($"DbExportReady Handler for {request?.LocationTenantIdentifierID} with download url {request?.DownloadUrl}");
            // Only an RpcException stops processing here, and its status code chooses between
            // FileExpire and Fail.
            if (ex is RpcException downloadEx)
            {
                if (downloadEx.StatusCode == StatusCode.DeadlineExceeded)
                {
                    Console.WriteLine($"DbExportReady Handler Fail - DB Export wait exceed the deadline");
                    AppSettingUpdater.UpdateDataStatus(new DataImportStatus { Status = DataImportStatus.FileExpire });
                    await _logService.WriteAsync(LogType.Error, LogSource.System, nameof(DbExportReadyRequestHandler), nameof(Handler), "DB Export wait exceed the deadline", "DB Export wait exceed the deadline");
                    return false;
                }
                Console.WriteLine($"DbExportReady Handler Fail - {downloadEx.Message}");
                AppSettingUpdater.UpdateDataStatus(new DataImportStatus { Status = DataImportStatus.Fail });
                await _logService.WriteAsync(LogType.Error, LogSource.System, nameof(DbExportReadyRequestHandler), nameof(Handler), "DB Export fail", "DB Export fail");
                return false;
            }
            // ExpireOn is compared against the UTC clock. With ExpireOn at 10:00 and the clock at
            // 10:01, the download is skipped and the status becomes DownloadFail.
            if (DateTime.UtcNow > request.ExpireOn)
            {
                Console.WriteLine($"File is expired: {request.DownloadUrl}");
                AppSettingUpdater.UpdateDataStatus(new DataImportStatus { Status = DataImportStatus.DownloadFail });
                await _logService.WriteAsync(LogType.Error, LogSource.System, nameof(DbExportReadyRequestHandler), nameof(Handler), "DB Export file is expired", "DB Export file is expired");
                return false;
            }

            // When enabled, URLHelper.ReplaceHost rewrites the cloud-supplied URL with the
            // configured Url. The changed URL is stored back on the request that later goes to
            // TransferDatabase.
            if (_overrideDBURLSetting.Enable)
            {
                request.DownloadUrl = URLHelper.ReplaceHost(request.DownloadUrl, _overrideDBURLSetting.Url);
                Console.WriteLine($"DB Snapshot download url is replaced with New URL Following Config: {request.DownloadUrl}");
            }

            Console.WriteLine($"DB Snapshot download url is {request.DownloadUrl}");

            try
            {
                using var httpClient = new HttpClient();
                // Raised from the 100-second default because GetAsync buffers the whole response
                // body before returning, so the timeout must cover the full download.
                httpClient.Timeout = TimeSpan.FromMinutes(5);
                using var responseMessage = await httpClient.GetAsync(request.DownloadUrl);
                // A 404 is singled out as DownloadFail. Any other non-success status throws from
                // EnsureSuccessStatusCode below and is reported as Fail by the catch.
                if (responseMessage.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    Console.WriteLine($"File not found: {request.DownloadUrl}");
                    AppSettingUpdater.UpdateDataStatus(new DataImportStatus { Status = DataImportStatus.DownloadFail });
                    await _logService.WriteAsync(LogType.Error, LogSource.System, nameof(DbExportReadyRequestHandler), nameof(Handler), "DB Export download failed", "File not found");
                    return false;
                }
                responseMessage.EnsureSuccessStatusCode();
                using var zipFile = await responseMessage.Content.ReadAsStreamAsync();
                // The stream is disposed when this block ends, so TransferDatabase must finish
                // reading it before it returns.
                var result = await this._dataTransferService.TransferDatabase(zipFile, request);
                await _logService.WriteAsync(LogType.Information, LogSource.System, nameof(DbExportReadyRequestHandler), nameof(Handler), "DB Export sucessfully received and transfered", "DB Export sucessfully received and transfered");

                Console.WriteLine($"DbExportReady Handler Complete - {result}");
                return result;
            }
            catch (Exception exception)
            {
                // Timeouts, network errors and transfer failures are all recorded as Fail and
                // return false instead of reaching the caller.
                AppSettingUpdater.UpdateDataStatus(new DataImportStatus { Status = DataImportStatus.Fail });
                Console.WriteLine($"DbExportReady Handler Fail - {exception.Message}");
                await _logService.WriteAsync(LogType.Error, LogSource.System, nameof(DbExportReadyRequestHandler), nameof(Handler), exception);
                return false;
            }
        }
    }
}
