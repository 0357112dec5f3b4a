/*
 * Declares user operations: resolving the current user, checking permission sets, and reading or
 * changing users, their roles and permissions within an AccessScope, their preferences and their
 * PINs. Most calls are asynchronous, but GetModuleActions and IsHadUserPin return directly.
 */
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldaTix.Shared.Contract.Models;
using System.Security.Claims;

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// The User logic layer functionalities will be defined
    /// </summary>
    public interface IUserService
    {
        Task<ApplicationUser> GetCurrentUser();
        /// <summary>
        /// requireAllPermissions states whether every listed permission is demanded. This overload
        /// names no user, while the next one checks against a given targetUser.
        /// </summary>
        Task<bool> IsUserAuthorized(IEnumerable<ModuleActionPermission> permissions, bool requireAllPermissions);
        Task<bool> IsUserAuthorized(IEnumerable<ModuleActionPermission> permissions, bool requireAllPermissions, ApplicationUser targetUser);
        Task<List<Guid>> GetSuperUserIds();
        /// <summary>
        /// The user argument is optional and defaults to null.
        /// </summary>
        Task<IEnumerable<ModuleActionContract>> GetAuthorizedActions(ApplicationUser user = null);
        List<ModuleActionContract> GetModuleActions();

        Task<List<UserRowModel>> GetUserRowModels();
        Task<UpdateUserContract> GetUser(Guid userId);
        /// <summary>
        /// Each role and permission read or write takes an AccessScope alongside the user id.
        /// </summary>
        Task<List<Guid>> GetUserRoles(Guid userId, AccessScope scope);
        Task<List<UpdatePermissionContract>> GetUserPermissions(Guid userId, AccessScope scope);
        Task<Guid> CreateUser(UpdateUserContract user);
        Task UpsertUserRole(Guid userId, List<Guid> roleIds, AccessScope scope);
        Task UpsertUserPermission(Guid userId, List<UpdatePermissionContract> contracts, AccessScope scope);
        Task UpdateUser(Guid id, UpdateUserContract user);
        Task UpdateUserActive(Guid userId, bool isActive);
        Task DeleteManyUser(Guid[] userIds);
        Task SetUserPerferences(ApplicationUser user, UserPreferenceContract userPreference);
        Task<UserPreferenceContract> GetUserPerferences(ApplicationUser user);

        /// <summary>
        /// Two lookups are keyed on a PIN string: one returns module actions and the other returns
        /// an ApplicationUser.
        /// </summary>
        Task<List<ModuleActionContract>> GetModuleActionFromPin(string pin);
        Task<ApplicationUser> GetUserFromPin(string pin);

        bool IsHadUserPin(Guid user);
        Task UpdateUserPIN(Guid userId, string newPIN);

        Task RemoveUserPIN(Guid userId);
    }
}
