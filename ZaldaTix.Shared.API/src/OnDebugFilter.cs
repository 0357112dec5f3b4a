using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Filters;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.Logging;

namespace ZaldaTix.Shared.API
{
    /// <summary>
    /// Used through ServiceFilter, so it is resolved per request together with that request's
    /// IDebugService. After the action, whatever was registered there during the request is
    /// written to the log at Debug level.
    /// </summary>
    public class OnDebugFilter : IAsyncActionFilter
    {
        private readonly IDebugService _debugService;
        private readonly ILogService _logService;

        public OnDebugFilter(IDebugService debugService, ILogService logService)
        {
            _debugService = debugService;
            _logService = logService;
        }

        public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
        {
            await next();

            var responses = _debugService.GetRegisteredResponses;
            if (responses.Count > 0)
            {
                await _logService.WriteAsync(LogType.Debug, context.HttpContext.User.Identity?.Name, "API",
                    context.HttpContext.Request.Path, "Debug responses", string.Join(", ", responses.Keys), additionData: responses);
            }
        }
    }
}
