/*
 * Manages application users. It resolves the signed-in user from the HTTP context and works out
 * that user's effective module actions from role grants and per-user allow or deny entries, which
 * are scoped to the company or location tenant. It checks required permission codes against those
 * actions, honouring wildcards, and reads and writes users, role links, permission entries,
 * preferences and PINs through the EF context and the Identity UserManager. GetTargetTenantId
 * turns an AccessScope into a tenant id taken from ApiContext. Every method that changes a user's
 * roles, permissions, active flag or existence first rejects or skips super users, found by
 * IsSuperUser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Http;
using System.Security.Claims;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Contract;

namespace ZaldaTix.Shared.API.Services
{
    public class UserService : DataRepositoryBase<ApplicationUser>, IUserService
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly UserManager<ApplicationUser> _userManager;
        private readonly DefaultDbContext _dbContext;
        private readonly ApiContext _context;
        /// <summary>
        /// The base class gets the ApplicationUsers set plus a key getter and setter, which
        /// GetEntityAsync later uses to look users up by Id.
        /// </summary>
        public UserService(IHttpContextAccessor httpContextAccessor, UserManager<ApplicationUser> userManager, DefaultDbContext dbContext, ApiContext apiContext)
            : base(dbContext, e => e.ApplicationUsers, e => e.Id, (e, id) => e.Id = id)
        {
            _httpContextAccessor = httpContextAccessor;
            _userManager = userManager;
            _dbContext = dbContext;
            _context = apiContext;
        }

        /// <summary>
        /// UserManager.GetUserAsync resolves the principal's claims to a stored user and returns
        /// null when they match no user, so callers must handle a null result.
        /// </summary>
        public async Task<ApplicationUser> GetCurrentUser()
        {
            var contextUser = _httpContextAccessor.HttpContext.User;
            return await _userManager.GetUserAsync(contextUser);
        }

        /// <summary>
        /// An explicit user takes precedence over the current one. With no user given and no
        /// signed-in user, the method throws rather than returning an empty list.
        /// </summary>
        public async Task<IEnumerable<ModuleActionContract>> GetAuthorizedActions(ApplicationUser user = null)
        {
            if (user == null)
            {
                user = await GetCurrentUser();
            }
            if (user == null)
            {
                throw new InvalidActionException("User was not specified and is being called from unauthenticated session");
            }
            return (await GetUserAuthorizedModuleActions(user.Id)).MapToContracts<ModuleActionContract>();
        }

        /// <summary>
        /// Loads every user with direct permissions and active roles, then filters in memory,
        /// because GetUserUnionModuleActions cannot be translated to SQL. The filtered Include
        /// keeps only UserRoles whose Role is active, so inactive roles never grant the all-access
        /// action.
        /// </summary>
        public async Task<List<Guid>> GetSuperUserIds()
        {
            return (await _dbContext.ApplicationUsers
                .Include(c => c.UserPermissions)
                .ThenInclude(c => c.ModuleAction)
                .Include(UR => UR.UserRoles.Where(UR => UR.Role.IsActive))
                .ThenInclude(RP => RP.Role)
                .ThenInclude(RP => RP.RolePermissions)
                .ThenInclude(RP => RP.ModuleAction)
                .ToListAsync()).Where(user =>
                GetUserUnionModuleActions(user).Any(isAllAccessAction)).Select(user => user.Id)
                .ToList();
        }
        /// <summary>
        /// Returns null, not an empty list, when no user has this id. The filtered Include loads
        /// only active roles, and AsNoTracking keeps the loaded graph out of the change tracker.
        /// </summary>
        private async Task<IList<ModuleAction>> GetUserAuthorizedModuleActions(Guid userId)
        {
            var user = await _dbContext.ApplicationUsers
                .AsNoTracking()
                .Include(c => c.UserPermissions)
                .ThenInclude(c => c.ModuleAction)
                .Include(UR => UR.UserRoles.Where(UR => UR.Role.IsActive))
                .ThenInclude(RP => RP.Role)
                .ThenInclude(RP => RP.RolePermissions)
                .ThenInclude(RP => RP.ModuleAction)
                .SingleOrDefaultAsync(c => c.Id == userId);
            return user == null ? null : GetUserUnionModuleActions(user);
        }
        /// <summary>
        /// Effective actions are role actions plus direct allows, minus a deny set built per tenant
        /// scope. A company-tenant deny is cancelled by a location-tenant allow for the same
        /// action, and location-tenant denies always apply. Example: company deny on X, location
        /// allow on X, and X granted by a role gives X allowed; adding a location deny on X removes
        /// it.
        /// </summary>
        private List<ModuleAction> GetUserUnionModuleActions(ApplicationUser user)
        {
            var fromRoles = user.UserRoles.SelectMany(ur => ur.Role.RolePermissions.Select(rp => rp.ModuleAction));
            var fromUserAllow = user.UserPermissions.Where(u => u.IsDeny == false).Select(a => a.ModuleAction);
            var fromUserDeny = user.UserPermissions.Where(a => a.IsDeny == true && a.TenantIdentifierID == GetTargetTenantId(AccessScope.Company)).Select(a => a.ModuleAction);
            // Except and Union compare the ModuleAction instances, so they match only as far as
            // ModuleAction's equality does; the final filter below compares by Code instead.
            fromUserDeny = fromUserDeny.Except(user.UserPermissions.Where(a => a.IsDeny == false && a.TenantIdentifierID == GetTargetTenantId(AccessScope.Location)).Select(a => a.ModuleAction));
            var fromUserLocationDeny = user.UserPermissions.Where(a => a.IsDeny == true && a.TenantIdentifierID == GetTargetTenantId(AccessScope.Location)).Select(a => a.ModuleAction);
            fromUserDeny = fromUserDeny.Union(fromUserLocationDeny);

            // Deduplicates by ModuleActionID and keeps the first instance, so an action granted
            // both by a role and by a direct allow appears once.
            var unionModuleActions = fromRoles.Union(fromUserAllow)
                .GroupBy(ma => ma.ModuleActionID)
                .Select(group => group.First())
                .ToList();
            // fromUserDeny is a deferred query, so Count and each FirstOrDefault call in the loop
            // re-run the whole Except and Union chain over the loaded permissions.
            if (fromUserDeny.Count() == 0)
            {
                return unionModuleActions;
            }
            var allowedModuleActions = new List<ModuleAction>();
            foreach (var allow in unionModuleActions)
            {
                // Denies are matched by Code, not by ModuleActionID, so any deny whose Code equals
                // an allowed action's Code removes that action.
                if (fromUserDeny.FirstOrDefault(d => d.Code == allow.Code) == null)
                {
                    allowedModuleActions.Add(allow);
                }
            }
            return allowedModuleActions;
        }
        /// <summary>
        /// A user who does not exist is not a super user, because the null from
        /// GetUserAuthorizedModuleActions gives false here.
        /// </summary>
        private async Task<bool> IsSuperUser(Guid userId)
        {
            var userActions = await GetUserAuthorizedModuleActions(userId);
            return userActions != null && userActions.Any(isAllAccessAction);
        }
        /// <summary>
        /// The action whose ModuleActionID is 1 is what marks a user as a super user, both here and
        /// in GetSuperUserIds.
        /// </summary>
        private bool isAllAccessAction(ModuleAction ma)
        {
            return ma.ModuleActionID == 1;
        }

        /// <summary>
        /// With no signed-in user this returns false instead of letting GetAuthorizedActions throw.
        /// </summary>
        public async Task<bool> IsUserAuthorized(IEnumerable<ModuleActionPermission> permissions, bool requireAllPermissions)
        {
            var contextUser = await GetCurrentUser();
            if (contextUser == null)
            {
                return false;
            }
            return await IsUserAuthorized(permissions, requireAllPermissions, contextUser);
        }

        /// <summary>
        /// Codes have the form "MODULE|ACTION". A required code is granted by an exact match, by
        /// the module wildcard "MODULE|*" or by the global "*|*". Example: requiring "SALES|VIEW"
        /// is met by a held "SALES|*". With an empty permissions list, All gives true and Any gives
        /// false.
        /// </summary>
        public async Task<bool> IsUserAuthorized(IEnumerable<ModuleActionPermission> permissions, bool requireAllPermissions, ApplicationUser targetUser)
        {
            var authorizedActions = await GetAuthorizedActions(targetUser);
            var authorizedCodes = authorizedActions.Select(c => c.Code);
            Func<ModuleActionPermission, bool> isGranted = c =>
                authorizedCodes.Contains(c.Code) ||
                authorizedCodes.Contains(c.Code.Split('|')[0] + "|*") ||
                authorizedCodes.Contains("*|*");
            return requireAllPermissions
                ? permissions.All(isGranted)
                : permissions.Any(isGranted);
        }

        /// <summary>
        /// Wildcard codes are left out, so the list holds only concrete actions. Every remaining
        /// code must contain a '|', otherwise Split(...)[1] throws.
        /// </summary>
        public List<ModuleActionContract> GetModuleActions()
        {
            var moduleActions = _dbContext.ModuleActions.Include(a => a.Module)
                .Where(a => !a.Code.Contains("*")).ToList();
            return moduleActions.Select(model =>
            {
                var contract = model.MapToContract<ModuleActionContract>();
                contract.ModuleName = model.Module?.Name;
                contract.Action = NormalizeModuleAction(contract.Code.Split('|')[1]);
                return contract;
            }).ToList();
        }

        /// <summary>
        /// Turns the action part of a code into a label. Example: "MANAGE_COMPANY_ROLE" becomes
        /// "manage company role", then "Manage company role". A lone "*" becomes "All". An empty
        /// string would throw at ElementAt(0).
        /// </summary>
        private static string NormalizeModuleAction(string data)
        {
            if (data == "*")
                return "All";
            data = data.Replace("_", " ").ToLower();
            return data.ElementAt(0).ToString().ToUpper() + data.Substring(1);
        }



        /// <summary>
        /// Only the specific company-role code or the global "*|*" lets the caller remove users who
        /// hold company-tenant roles or permissions.
        /// </summary>
        public async Task DeleteManyUser(Guid[] userIds)
        {
            var currentUser = await GetCurrentUser();
            var currentUserActions = await GetUserAuthorizedModuleActions(currentUser.Id);
            var ableDeleteCompanyUser = currentUserActions.Any(a => a.Code == "SYSTEM_SETUP|MANAGE_COMPANY_ROLE" || a.Code == "*|*");
            // Every id is checked for super-user status before anything is marked, so one admin in
            // the batch aborts the whole call.
            foreach (var userId in userIds)
            {
                if (await IsSuperUser(userId))
                {
                    throw new HttpResponseException(ErrorType.Validation, "Unable to delete admin");
                }
            }

            // The SoftDelete calls and the tenant checks are interleaved. A throw from a later
            // check means the final SaveChangesAsync is never reached.
            var userLogin = await _dbContext.UserLogins.Where(e => userIds.Contains(e.UserId)).ToListAsync();
            userLogin.SoftDelete();
            var userRole = await _dbContext.UserRoles.Where(e => userIds.Contains(e.UserId)).ToListAsync();
            if (userRole.Any(a => a.TenantIdentifierID == GetTargetTenantId(AccessScope.Company)) && !ableDeleteCompanyUser)
            {
                throw new HttpResponseException(ErrorType.Validation, "Unable to remove company user.");
            }
            userRole.SoftDelete();
            var userPermission = await _dbContext.UserPermissions.Where(e => userIds.Contains(e.ApplicationUserId)).ToListAsync();
            if (userPermission.Any(a => a.TenantIdentifierID == GetTargetTenantId(AccessScope.Company)) && !ableDeleteCompanyUser)
            {
                throw new HttpResponseException(ErrorType.Validation, "Unable to remove company user.");
            }

            userPermission.SoftDelete();
            var users = await _dbContext.ApplicationUsers.Where(e => userIds.Contains(e.Id)).ToListAsync();
            long currentTimestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
            // A timestamp suffix frees the original name for reuse. Example: "alice" deleted at
            // second 123 becomes "alice_DELETED_123".
            users = users.Select(user =>
            {
                user.UserName = $"{user.UserName}_DELETED_{currentTimestamp}";
                user.SoftDelete();
                _userManager.UpdateNormalizedUserNameAsync(user);
                return user;
            }).ToList();
            _dbContext.Users.UpdateRange(users);
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Super users and unknown ids are skipped silently and nothing is thrown, so callers
        /// cannot tell a skip from a success.
        /// </summary>
        public async Task UpdateUserActive(Guid userId, bool isActive)
        {
            if (await IsSuperUser(userId))
            {
                return;
            }

            var userEntity = _dbContext.ApplicationUsers.Find(userId);
            if (userEntity == null) { return; }
            userEntity.Active = isActive;
            userEntity.LastModifiedOn = DateTime.UtcNow;
            _dbContext.ApplicationUsers.Update(userEntity);
            await _dbContext.SaveChangesAsync();

        }

        /// <summary>
        /// The duplicate check compares UserName exactly. The new user's CompanyID comes from the
        /// company tenant, or Guid.Empty if that tenant has no company.
        /// </summary>
        public async Task<Guid> CreateUser(UpdateUserContract contract)
        {
            if (_dbContext.ApplicationUsers.Any(u => u.UserName == contract.UserName))
            {
                throw new HttpResponseException(ErrorType.Validation, "user.error.duplicate_username");
            }

            var tenant = _dbContext.TenantIdentifiers.FirstOrDefault(e => e.TenantIdentifierID == _context.GetCompanyTenantId());
            if (tenant == null)
            {
                throw new System.Exception($"Not found company tenant with ${_context.GetCompanyTenantId()}");
            }
            var user = new ApplicationUser();
            MergeToUserModel(user, contract, isNewUser: true);
            user.CompanyID = tenant.CompanyID ?? Guid.Empty;
            // Overrides the Active value that MergeToUserModel copied from the contract, so new
            // users always start active.
            user.Active = true;
            user.EmailConfirmed = true;
            user.CreatedOn = user.LastModifiedOn = DateTime.UtcNow;
            // UserManager.CreateAsync hashes the password and saves the user. Any failed
            // IdentityResult, such as a password-rule failure, turns into one generic exception.
            if (!(await _userManager.CreateAsync(user, contract.Password)).Succeeded)
            {
                throw new InvalidActionException("Cannot create user");
            }
            return user.Id;
        }

        /// <summary>
        /// Treats the list as the complete set of permission entries for the user in the chosen
        /// tenant scope. Listed entries are updated or added, and every old entry not matched is
        /// soft-deleted. Example: old {5 allow, 7 deny} with input {5 False, 9 True, 7 Unset} gives
        /// 5 deny, 9 added as allow, and 7 soft-deleted.
        /// </summary>
        public async Task UpsertUserPermission(Guid userId, List<UpdatePermissionContract> userPermissions, AccessScope scope)
        {
            if (await IsSuperUser(userId))
            {
                throw new HttpResponseException(ErrorType.Validation, "Unable to update admin's permission.");
            }
            if (await GetEntityAsync(userId) == null)
            {
                return;
            }
            var targetTenantId = GetTargetTenantId(scope);
            // Loaded untracked and keyed by ModuleActionID, so each entry is attached with an
            // explicit state below. This assumes at most one entry per action per tenant,
            // otherwise ToDictionaryAsync throws.
            var oldPermissions = await _dbContext.UserPermissions
                .AsNoTracking()
                .Where(e => e.ApplicationUserId == userId && e.TenantIdentifierID == targetTenantId)
                .ToDictionaryAsync(e => e.ModuleActionID);
            var moduleActions = await _dbContext.ModuleActions
               .ToDictionaryAsync(e => e.ModuleActionID);
            foreach (var permission in userPermissions)
            {
                // Unset entries and unknown action ids are skipped. A skipped entry stays in
                // oldPermissions, so an existing entry for it is soft-deleted at the end.
                if (permission.IsAllow == IsAllow.Unset || !moduleActions.ContainsKey(permission.ModuleActionId))
                    continue;

                var denyAccess = permission.IsAllow != IsAllow.True;
                if (oldPermissions.ContainsKey(permission.ModuleActionId))
                {
                    var userPermission = oldPermissions[permission.ModuleActionId];
                    userPermission.IsDeny = denyAccess;
                    _dbContext.Attach(userPermission).State = EntityState.Modified;
                    // Removing the matched key leaves only the entries absent from the request,
                    // which the next loop soft-deletes.
                    oldPermissions.Remove(permission.ModuleActionId);
                }
                else
                {
                    _dbContext.Attach(new UserPermission()
                    {
                        ApplicationUserId = userId,
                        ModuleActionID = permission.ModuleActionId,
                        IsDeny = denyAccess,
                        TenantIdentifierID = targetTenantId
                    }).State = EntityState.Added;
                }
            }
            foreach (var remainOldPermission in oldPermissions.Values)
            {
                remainOldPermission.SoftDelete();
                _dbContext.Attach(remainOldPermission).State = EntityState.Modified;
            }
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Throws NotFoundException for an unknown id. The UserName is never changed here, because
        /// MergeToUserModel is called with isNewUser false.
        /// </summary>
        public async Task UpdateUser(Guid id, UpdateUserContract contract)
        {
            var user = await GetEntityAsync(id);
            if (user == null)
            {
                throw new NotFoundException("Not Found");
            }

            // A reset token is generated and used at once, so the password is replaced without
            // knowing the old one. An empty or null password leaves it unchanged.
            if (!string.IsNullOrEmpty(contract.Password))
            {
                var resetPwToken = await _userManager.GeneratePasswordResetTokenAsync(user);
                var isResetSuccess = (await _userManager.ResetPasswordAsync(user, resetPwToken, contract.Password)).Succeeded;
                if (!isResetSuccess)
                {
                    throw new InvalidActionException("Cannot update user's password");
                }
            }

            MergeToUserModel(user, contract, isNewUser: false);
            _dbContext.ApplicationUsers.Update(user);
            _dbContext.SaveChanges();
        }

        /// <summary>
        /// Only new users get the UserName from the contract. The other fields are always
        /// overwritten, even with null values from the contract.
        /// </summary>
        private void MergeToUserModel(ApplicationUser user, UpdateUserContract contract, bool isNewUser)
        {
            if (isNewUser)
            {
                user.UserName = contract.UserName;
            }
            user.FirstName = contract.FirstName;
            user.LastName = contract.LastName;
            user.Active = contract.Active;
            user.Email = contract.Email;
        }
        public async Task<UserPreferenceContract> GetUserPerferences(ApplicationUser user)
        {
            var perferences = await _dbContext.UserPreferences.FirstOrDefaultAsync(a => a.ApplicationUserId == user.Id);
            return perferences.MapToContract<UserPreferenceContract>();
        }

        /// <summary>
        /// Inserts a row with a fresh key when the user has none. Otherwise only Language, Theme
        /// and LastModifiedOn are updated.
        /// </summary>
        public async Task SetUserPerferences(ApplicationUser user, UserPreferenceContract userPreference)
        {
            var perferenceDb = _dbContext.UserPreferences.FirstOrDefault(a => a.ApplicationUserId == user.Id);
            if (perferenceDb == null)
            {
                var perferences = userPreference.MapToModel<UserPreference>();
                perferences.UserPreferenceId = Guid.NewGuid();
                perferences.ApplicationUserId = user.Id;
                perferences.LastModifiedOn = DateTime.Now;
                perferences.CreatedOn = DateTime.Now;
                _dbContext.UserPreferences.Add(perferences);
            }
            else
            {
                perferenceDb.LastModifiedOn = DateTime.Now;
                perferenceDb.Language = userPreference.Language;
                perferenceDb.Theme = userPreference.Theme;
            }
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// The length is checked against the first OperationalSettings row before any user lookup.
        /// PINs must be unique across users, and reusing the user's own current PIN passes the
        /// check.
        /// </summary>
        public async Task UpdateUserPIN(Guid userId, string newPIN)
        {
            var settings = _dbContext.OperationalSettings.FirstOrDefault();
            if (newPIN.Length != settings.PinLength)
            {
                throw new HttpResponseException(ErrorType.Validation, "PIN length is invalid");
            }
            var user = await _dbContext.ApplicationUsers.FirstOrDefaultAsync(u => u.Id == userId);
            var userPin = _dbContext.UserPins.FirstOrDefault(a => a.ApplicationUserId == userId);
            if (user == null) { return; }
            var duplicatedPin = _dbContext.UserPins.FirstOrDefault(a => a.Pin == newPIN);
            if (duplicatedPin != null && duplicatedPin.ApplicationUserId != userId)
            {
                throw new HttpResponseException(ErrorType.Validation, "New PIN has failed validation, try another new PIN.");
            }
            // A user without a PIN gets a new row marked Added. An existing row is tracked, so
            // changing Pin is enough for SaveChangesAsync to write it.
            if (userPin == null)
            {
                userPin = new UserPin()
                {
                    ApplicationUserId = user.Id,
                    Pin = newPIN
                };
                _dbContext.Entry(userPin).State = EntityState.Added;
            }
            else
            {
                userPin.Pin = newPIN;
            }
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Unlike the soft deletes elsewhere, this removes the PIN row itself. Unknown users and
        /// users without a PIN are ignored.
        /// </summary>
        public async Task RemoveUserPIN(Guid userId)
        {
            var user = await _dbContext.ApplicationUsers.FirstOrDefaultAsync(u => u.Id == userId);
            if (user == null) { return; }
            var userPin = _dbContext.UserPins.FirstOrDefault(a => a.ApplicationUserId == user.Id);
            if (userPin == null) { return; }
            _dbContext.UserPins.Remove(userPin);
            await _dbContext.SaveChangesAsync();
        }
        public bool IsHadUserPin(Guid userId)
        {
            var userPin = _dbContext.UserPins.FirstOrDefault(a => a.ApplicationUserId == userId);
            return userPin != null;
        }

        /// <summary>
        /// Treats roleIds as the full role set for the chosen tenant scope. Ids of roles the user
        /// already holds in another scope are dropped first. Example: old roles A (company) and B
        /// (location), location scope, input [A, C]: A is dropped, C is added and B is
        /// soft-deleted.
        /// </summary>
        public async Task UpsertUserRole(Guid userId, List<Guid> roleIds, AccessScope scope)
        {
            if (await IsSuperUser(userId))
            {
                throw new HttpResponseException(ErrorType.Validation, "Unable to update role's permission.");
            }
            if (await GetEntityAsync(userId) == null)
            {
                return;
            }
            var targetTenantId = GetTargetTenantId(scope);
            // Ids that match no ApplicationRole are ignored rather than rejected.
            var validRoleIds = _dbContext.ApplicationRoles.AsNoTracking().Select(e => e.Id).ToHashSet();
            var oldUserRoles = _dbContext.UserRoles.AsNoTracking().Where(e => e.UserId == userId).ToList();
            roleIds = roleIds.Except(oldUserRoles.Where(e => e.TenantIdentifierID != targetTenantId).Select(e => e.RoleId)).ToList();
            // ToDictionary throws if the user holds the same role twice in the target scope.
            var oldRoles = oldUserRoles.Where(e => e.TenantIdentifierID == targetTenantId).ToDictionary(e => e.RoleId);
            foreach (var roleId in roleIds)
            {
                if (validRoleIds.Contains(roleId))
                {

                    // Roles already held are removed from the dictionary and left unchanged.
                    // Whatever is left afterwards is soft-deleted.
                    if (oldRoles.ContainsKey(roleId))
                    {
                        oldRoles.Remove(roleId);
                    }
                    else
                    {
                        _dbContext.UserRoles.Add(
                            new ApplicationUserRole
                            {
                                UserId = userId,
                                RoleId = roleId,
                                TenantIdentifierID = targetTenantId
                            });
                    }
                }
            }

            foreach (var remainOldRole in oldRoles.Values)
            {
                remainOldRole.SoftDelete();
                _dbContext.Attach(remainOldRole).State = EntityState.Modified;
            }
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Returns every user with all role links, with no tenant or active filter, each role
        /// mapped to a row model.
        /// </summary>
        public async Task<List<UserRowModel>> GetUserRowModels()
        {
            var users = await _dbContext.ApplicationUsers.AsNoTracking()
                .Include(e => e.UserRoles).ThenInclude(e => e.Role).ToListAsync();
            return users.Select(u =>
            {
                var model = u.MapToContract<UserRowModel>();
                model.Roles = u.UserRoles.Select(e => e.Role.MapToContract<UserRoleRowModel>()).ToList();
                return model;
            }).ToList();
        }

        /// <summary>
        /// Returns null for an unknown id. HasPin comes from a separate query on UserPins.
        /// </summary>
        public async Task<UpdateUserContract> GetUser(Guid userId)
        {
            var user = await _dbContext.ApplicationUsers.FirstOrDefaultAsync(a => a.Id == userId);
            if (user == null) { return null; }
            var hadPin = IsHadUserPin(userId);
            return new UpdateUserContract
            {
                Id = user.Id,
                FirstName = user.FirstName,
                LastName = user.LastName,
                UserName = user.UserName,
                Email = user.Email,
                HasPin = hadPin,
                Active = user.Active,
            };
        }
        public async Task<List<Guid>> GetUserRoles(Guid userId, AccessScope scope)
        {
            var targetTenant = GetTargetTenantId(scope);
            return await _dbContext.UserRoles
                .AsNoTracking()
                .Where(e => e.UserId == userId && e.TenantIdentifierID == targetTenant)
                .Select(e => e.RoleId)
                .ToListAsync();
        }

        /// <summary>
        /// The stored IsDeny flag is mapped back to True or False, so Unset never appears in the
        /// result.
        /// </summary>
        public async Task<List<UpdatePermissionContract>> GetUserPermissions(Guid userId, AccessScope scope)
        {
            var targetTenant = GetTargetTenantId(scope);
            return (await _dbContext.UserPermissions
                .AsNoTracking().Where(e => e.ApplicationUserId == userId && e.TenantIdentifierID == targetTenant)
                .ToListAsync()).Select(u => new UpdatePermissionContract
                {
                    ModuleActionId = u.ModuleActionID,
                    IsAllow = u.IsDeny ? IsAllow.False : IsAllow.True
                }).ToList();
        }


        /// <summary>
        /// The user comes back untracked because of AsNoTracking. An unknown PIN gives null.
        /// </summary>
        public async Task<ApplicationUser> GetUserFromPin(string pin)
        {
            var userPIN = await _dbContext.UserPins
                .AsNoTracking()
                .Include(u => u.ApplicationUser)
                .FirstOrDefaultAsync(u => u.Pin == pin);
            if (userPIN == null)
            {
                return null;
            }
            return userPIN.ApplicationUser;
        }

        /// <summary>
        /// An unknown PIN gives null rather than an empty list. A PIN whose user no longer exists
        /// also yields null through the null-conditional.
        /// </summary>
        public async Task<List<ModuleActionContract>> GetModuleActionFromPin(string pin)
        {
            var userPIN = await _dbContext.UserPins.FirstOrDefaultAsync(i => i.Pin == pin);
            if (userPIN == null)
            {
                return null;
            }
            return (await GetUserAuthorizedModuleActions(userPIN.ApplicationUserId)).MapToContracts<ModuleActionContract>()?.ToList();
        }
        /// <summary>
        /// Company maps to the company tenant, and every other scope value maps to the location
        /// tenant.
        /// </summary>
        private Guid? GetTargetTenantId(AccessScope scope)
        {
            return scope == AccessScope.Company ? _context.GetCompanyTenantId() : _context.GetLocationTenantId();
        }
    }
}
