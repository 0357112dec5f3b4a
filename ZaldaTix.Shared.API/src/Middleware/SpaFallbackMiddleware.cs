using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace ZaldaTix.Shared.API.Middleware
{
    /// <summary>
    /// A request outside the API prefix that nothing answered (404) is run again with the path
    /// RewritePath, so the single-page app's own routes load its start page.
    /// </summary>
    public class SpaFallbackMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly SpaFallbackOptions _options;

        public SpaFallbackMiddleware(RequestDelegate next, SpaFallbackOptions options)
        {
            _next = next;
            _options = options;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            await _next(context);

            if (context.Response.StatusCode == StatusCodes.Status404NotFound && !context.Response.HasStarted
                && !context.Request.Path.StartsWithSegments(_options.ApiPathPrefix))
            {
                context.Request.Path = _options.RewritePath;
                context.SetEndpoint(null);
                context.Response.StatusCode = StatusCodes.Status200OK;
                await _next(context);
            }
        }
    }
}
