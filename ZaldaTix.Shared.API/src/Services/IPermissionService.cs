/*
 * Declares two overloads that return combined permission ids as ints, one taking a user id and one
 * taking an array of role ids.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IPermissionService
    {
        Task<List<int>> GetCombinedRolePermissionIds(Guid userId);

        Task<List<int>> GetCombinedRolePermissionIds(Guid[] roleIds);
    }
}
