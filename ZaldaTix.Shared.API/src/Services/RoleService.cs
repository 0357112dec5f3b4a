/*
 * Manages roles through RoleManager and keeps each role's RolePermission rows in step with a list
 * of allowed module action ids. Create and update first save the role through RoleManager and
 * throw an HttpResponseException with the joined Identity error descriptions on failure. They then
 * reconcile the permissions in a separate save. Deletion is soft, covering the roles, their
 * permissions and their user links in one save.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// Roles go through RoleManager, so names are validated and normalized; the module actions a
    /// role allows are its RolePermission rows.
    /// </summary>
    public class RoleService : IRoleService
    {
        private readonly DefaultDbContext _dbContext;
        private readonly RoleManager<ApplicationRole> _roleManager;

        public RoleService(DefaultDbContext dbContext, RoleManager<ApplicationRole> roleManager)
        {
            _dbContext = dbContext;
            _roleManager = roleManager;
        }

        /// <summary>
        /// Read-only projection of the roles into contracts; the entities are not tracked.
        /// </summary>
        public Task<List<ApplicationRoleContract>> GetAllRoles()
        {
            return _dbContext.ApplicationRoles.AsNoTracking()
                .SelectTo<ApplicationRole, ApplicationRoleContract>()
                .ToListAsync();
        }

        /// <summary>
        /// Returns the role together with the ids of the actions its permission rows allow; an
        /// unknown id throws NotFoundException.
        /// </summary>
        public async Task<UpdateRoleContract> GetRole(Guid roleId)
        {
            var role = await _dbContext.ApplicationRoles.AsNoTracking()
                .Include(e => e.RolePermissions)
                .FirstOrDefaultAsync(e => e.Id == roleId);
            if (role == null)
            {
                throw new NotFoundException("Role not found.");
            }
            var contract = role.MapToContract<UpdateRoleContract>();
            contract.AllowActionIds = role.RolePermissions.Select(e => e.ModuleActionID).ToList();
            return contract;
        }

        /// <summary>
        /// The role is created first so that role.Id is set for the permission rows; if CreateAsync
        /// fails, no permissions are written.
        /// </summary>
        public async Task CreateRole(UpdateRoleContract contract)
        {
            var role = new ApplicationRole
            {
                Name = contract.Name,
                IsActive = contract.IsActive
            };
            EnsureSucceeded(await _roleManager.CreateAsync(role));
            await UpsertPermissions(role.Id, contract.AllowActionIds);
        }

        /// <summary>
        /// FindRole returns a tracked role, which UpdateAsync then saves with the new name and
        /// active flag before permissions are reconciled.
        /// </summary>
        public async Task UpdateRole(Guid roleId, UpdateRoleContract contract)
        {
            var role = await FindRole(roleId);
            role.Name = contract.Name;
            role.IsActive = contract.IsActive;
            EnsureSucceeded(await _roleManager.UpdateAsync(role));
            await UpsertPermissions(roleId, contract.AllowActionIds);
        }

        /// <summary>
        /// Only the name changes; the role's permissions are left as they are.
        /// </summary>
        public async Task UpdateRoleName(Guid roleId, string newName)
        {
            var role = await FindRole(roleId);
            role.Name = newName;
            EnsureSucceeded(await _roleManager.UpdateAsync(role));
        }

        /// <summary>
        /// Soft-deletes the roles with their permission rows and user links. A deleted role's name
        /// is suffixed, as UserService does with users, so the name can be used again.
        /// </summary>
        public async Task DeleteRoles(Guid[] roleIds)
        {
            // Ids that match no role are ignored, but their permission and user-role rows are
            // still soft-deleted below.
            var roles = await _dbContext.ApplicationRoles.Where(e => roleIds.Contains(e.Id)).ToListAsync();
            // One timestamp is shared by the whole batch; a role named Cashier deleted at
            // timestamp T becomes Cashier_DELETED_T.
            long currentTimestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
            foreach (var role in roles)
            {
                role.Name = $"{role.Name}_DELETED_{currentTimestamp}";
                // The normalized name is set by hand because this change does not go through
                // RoleManager.UpdateAsync.
                role.NormalizedName = _roleManager.NormalizeKey(role.Name);
                role.SoftDelete();
            }
            (await _dbContext.RolePermissions.Where(e => roleIds.Contains(e.ApplicationRoleId)).ToListAsync()).SoftDelete();
            (await _dbContext.UserRoles.Where(e => roleIds.Contains(e.RoleId)).ToListAsync()).SoftDelete();
            // Roles, permissions and user links are saved together.
            await _dbContext.SaveChangesAsync();
        }

        private async Task<ApplicationRole> FindRole(Guid roleId)
        {
            var role = await _dbContext.ApplicationRoles.FirstOrDefaultAsync(e => e.Id == roleId);
            if (role == null)
            {
                throw new NotFoundException("Role not found.");
            }
            return role;
        }

        /// <summary>
        /// Turns a failed IdentityResult into a validation error whose message is all error
        /// descriptions joined by spaces.
        /// </summary>
        private static void EnsureSucceeded(IdentityResult result)
        {
            if (!result.Succeeded)
            {
                throw new HttpResponseException(ErrorType.Validation, string.Join(" ", result.Errors.Select(e => e.Description)));
            }
        }

        /// <summary>
        /// Makes the role's permission rows match allowActionIds: unknown action ids are skipped,
        /// missing rows added, rows no longer listed soft-deleted. Null leaves the rows as they are.
        /// </summary>
        private async Task UpsertPermissions(Guid roleId, List<int> allowActionIds)
        {
            if (allowActionIds == null)
            {
                return;
            }
            // Keyed by ModuleActionID; ToDictionaryAsync throws if the role has two rows with the
            // same action id.
            var oldPermissions = await _dbContext.RolePermissions
                .Where(e => e.ApplicationRoleId == roleId)
                .ToDictionaryAsync(e => e.ModuleActionID);
            // Ids sent that are not in ModuleActions are skipped.
            var moduleActionIds = await _dbContext.ModuleActions.Select(e => e.ModuleActionID).ToListAsync();
            foreach (var actionId in allowActionIds.Distinct())
            {
                // Remove returning true means the row already exists and stays; it is taken out of
                // the set that gets soft-deleted. Example: existing rows {1, 2} with a list of [2,
                // 3] keep 2, add 3 and soft-delete 1. An empty list soft-deletes every row.
                if (!moduleActionIds.Contains(actionId) || oldPermissions.Remove(actionId))
                    continue;

                _dbContext.RolePermissions.Add(new RolePermission
                {
                    ApplicationRoleId = roleId,
                    ModuleActionID = actionId
                });
            }
            oldPermissions.Values.SoftDelete();
            // Additions and soft deletions are saved in one call.
            await _dbContext.SaveChangesAsync();
        }
    }
}
