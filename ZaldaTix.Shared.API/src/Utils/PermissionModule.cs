/*
 * Decides whether an action may proceed for a set of module permissions, first for the signed-in
 * session and then, failing that, for the user owning a supplied PIN. The result says whether
 * access is granted and, when a PIN user granted it, carries that user so callers know whose
 * permission was used.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.API.Utils
{
    /// <summary>
    /// InheritedUser is set only when a PIN user granted access; a session grant leaves it null.
    /// </summary>
    public class PermissionResult {
        public bool Success {get; set;}
        public ApplicationUser InheritedUser { get; set; }
    }

    public class PermissionModule : IPermissionModule
    {
        private ApiContext _apiContext;
        private IUserService _userService;
        public PermissionModule(ApiContext apiContext, IUserService userService)
        {
            _apiContext = apiContext;
            _userService = userService;
        }

        public Task<PermissionResult> EnsureHasPermission(IEnumerable<ModuleActionPermission> requiredPermissionCodes) {
            // Without a PIN, only the current session is checked.
            return EnsureHasPermission(requiredPermissionCodes, null);
        }

        public async Task<PermissionResult> EnsureHasPermission(IEnumerable<ModuleActionPermission> requiredPermissions, string pinCode)
        {
            bool isAuthorizedInTheCurrentSession = await _userService.IsUserAuthorized(requiredPermissions, true);
            
            // end of validation in the case of success authorized 
            if (isAuthorizedInTheCurrentSession) {
                return new PermissionResult(){
                    Success = true
                };
            }

            // if not match, check for the pin 
            if (string.IsNullOrEmpty(pinCode)) {
                return new PermissionResult(){
                    Success = false
                };
            }

            ApplicationUser pinUser = await _userService.GetUserFromPin(pinCode);
            // if no user matches the pin
            if (pinUser == null) {
                return new PermissionResult(){
                    Success = false
                };
            }

            // if the pin is match, check for the authorized pin
            bool isAuthorizedPin = await _userService.IsUserAuthorized(requiredPermissions, true, pinUser);
            // A PIN whose user lacks these permissions is denied the same way as a wrong PIN, so
            // the result does not show which one happened.
            if (!isAuthorizedPin) {
                return new PermissionResult(){
                    Success = false
                };
            }

            // return true permission
            return new PermissionResult(){
                Success = true,
                InheritedUser = pinUser
            };
        }
    }
}
