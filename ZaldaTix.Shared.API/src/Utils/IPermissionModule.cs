/*
 * Declares asynchronous permission checks that return a PermissionResult. One overload also takes
 * a pinCode string alongside the required permissions.
 */
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Utils
{
    public interface IPermissionModule
    {
        Task<PermissionResult> EnsureHasPermission(IEnumerable<ModuleActionPermission> requiredPermissionCodes);
        Task<PermissionResult> EnsureHasPermission(IEnumerable<ModuleActionPermission> requiredPermissions, string pinCode);
    }
}
