/*
 * Gathers the distinct ModuleActionID values granted by role permissions, either for all roles
 * held by one user or for a given set of role IDs. Both methods query the injected
 * DefaultDbContext asynchronously and return an unordered list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.API.Services
{
    public class PermissionService : IPermissionService
    {
        private DefaultDbContext _dbContext;

        public PermissionService(DefaultDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        /// <summary>
        /// Joins the user's role memberships to their roles' permissions, so an action granted by
        /// several roles appears once. A user with no roles gets an empty list.
        /// </summary>
        public Task<List<int>> GetCombinedRolePermissionIds(Guid userId)
        {
            return _dbContext.UserRoles
                .Include(e => e.Role)
                .ThenInclude(e => e.RolePermissions)
                .Where(e => e.UserId == userId)
                .SelectMany(e => e.Role.RolePermissions, (r, rp) => rp.ModuleActionID)
                .Distinct()
                .ToListAsync();
        }

        /// <summary>
        /// An empty roleIds array matches no rows and yields an empty list.
        /// </summary>
        public Task<List<int>> GetCombinedRolePermissionIds(Guid[] roleIds)
        {
            return _dbContext.RolePermissions
                .Where(e => roleIds.Contains(e.ApplicationRoleId))
                .Select(e => e.ModuleActionID)
                .Distinct()
                .ToListAsync();
        }
    }
}
