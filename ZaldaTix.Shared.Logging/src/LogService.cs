/*
 * Writes structured application log entries through Serilog's static logger. The field-based
 * overload bundles the fields and a fresh Guid into one object destructured as AppLog. The
 * exception overload writes one entry per exception in the inner-exception chain, and
 * WriteApiError routes through it with fixed user and source.
 */
using System;
using System.Threading.Tasks;
using Serilog;

namespace ZaldaTix.Shared.Logging
{
    public class LogService : ILogService
    {
        public async Task WriteAsync(LogType type, string user, string source, string action, string message, string description,
            string location = null, string ipAddress = null, string company = null,
            string version = null, string events = null, object additionData = null)
        {
            var logMessage = new
            {
                User = user,
                Type = type,
                Source = source,
                Action = action,
                Message = message,
                Description = description,
                Location = location,
                IPAddress = ipAddress,
                Company = company,
                Events = events,
                Version = version,
                Guid = Guid.NewGuid(),
            };

            // Only Information and Error get their own level; Warning, Critical, Debug and
            // SystemInformation are all written at Warning.
            if (type == LogType.Information)
                Log.Information("{@AppLog}", logMessage);
            else if (type == LogType.Error)
                Log.Error("{@AppLog}", logMessage);
            else
                Log.Warning("{@AppLog}", logMessage);
        }

        public async Task WriteAsync(LogType type, string user, string source, string action, Exception ex)
        {
            // Every entry from this overload is written as Error whatever type is passed, so the
            // loop yields one Error entry per exception, outermost first.
            await WriteAsync(LogType.Error, user, source, action, ex.Message, ex.ToString());
            var deepException = ex.InnerException;
            while (deepException != null)
            {
                await WriteAsync(LogType.Error, user, source, action, deepException.Message, deepException.ToString());
                deepException = deepException.InnerException;
            }
        }

        public Task WriteApiError(string action, Exception ex)
        {
            return WriteAsync(LogType.Error, "API", "API", action, ex);
        }
    }
}
