using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.Data;

namespace ZaldaTix.Shared.API.Validation
{
    /// <summary>
    /// Lets the action run only when the signed-in user holds the listed permissions ("MODULE|ACTION"
    /// codes); otherwise throws RequiredPermissionException (403).
    /// </summary>
    public abstract class PermissionAttribute : ActionFilterAttribute
    {
        private readonly ModuleActionPermission[] _permissions;
        private readonly bool _requireAll;

        protected PermissionAttribute(bool requireAll, string[] permissionCodes)
        {
            _permissions = permissionCodes.Select(code => (ModuleActionPermission)code).ToArray();
            _requireAll = requireAll;
            // Runs inside HttpResponseExceptionFilter (order int.MaxValue - 10), which turns the
            // exception into the 403 reply.
            Order = int.MaxValue - 5;
        }

        public override async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
        {
            var userService = context.HttpContext.RequestServices.GetRequiredService<IUserService>();
            if (!await userService.IsUserAuthorized(_permissions, _requireAll))
            {
                throw new RequiredPermissionException();
            }
            await next();
        }
    }
}
