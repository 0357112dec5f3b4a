/*
 * Defines the log severity levels and the contract for writing structured log entries, either from
 * explicit fields or from an exception, plus a shortcut for API errors.
 */
using System;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.Logging
{
    public enum LogType
    {
        Information = 0,
        Warning = 1,
        Error = 2,
        Critical = 3,
        Debug = 4,
        SystemInformation = 5
    }

    public interface ILogService
    {
        /// <summary>
        /// Only the first six arguments are required; the rest default to null.
        /// </summary>
        Task WriteAsync(LogType type, string user, string source, string action, string message, string description,
            string location = null, string ipAddress = null, string company = null,
            string version = null, string events = null, object additionData = null);
        Task WriteAsync(LogType type, string user, string source, string action, Exception ex);
        Task WriteApiError(string action, Exception ex);
    }
}
