/*
 * Declares role management: listing roles, reading and writing a role through UpdateRoleContract,
 * renaming by id and new name, and deleting several roles by an id array.
 */
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IRoleService
    {
        Task<List<ApplicationRoleContract>> GetAllRoles();

        Task<UpdateRoleContract> GetRole(Guid roleId);

        Task CreateRole(UpdateRoleContract contract);

        Task UpdateRole(Guid roleId, UpdateRoleContract contract);

        Task UpdateRoleName(Guid roleId, string newName);

        Task DeleteRoles(Guid[] roleIds);
    }
}
