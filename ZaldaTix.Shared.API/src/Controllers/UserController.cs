/*
 * Exposes the user REST endpoints under api/user, mostly as thin pass-throughs to IUserService,
 * which handles lookups, role and permission upserts, PIN changes and deletes. Every action needs
 * a signed-in caller through the class-level Authorize. The actions that change other users also
 * carry EitherPermission or AllPermission attributes that name the permission strings involved.
 * Role and permission routes come in company and location pairs that differ only in the
 * AccessScope passed through. Password change is the one path that skips the service and calls
 * UserManager directly, using the principal from the current HTTP context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.API.Validation;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.API.Controllers
{
    [ApiController]
    [Route("api/user")]
    [Authorize]
    public class UserController : ControllerBase
    {
        /// <summary>
        /// Used only by the password change, which needs the user looked up from the request's
        /// claims and Identity's password check.
        /// </summary>
        private readonly UserManager<ApplicationUser> _userManager;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly IUserService _userService;
        private readonly ILogger _logger;

        public UserController(UserManager<ApplicationUser> userManager, ILoggerFactory loggerFactory, IHttpContextAccessor httpContextAccessor, DefaultDbContext context, IUserService userService)
        {
            _userManager = userManager;
            _httpContextAccessor = httpContextAccessor;
            _userService = userService;
            // The logger's category is the UserController type name, so its entries are tagged
            // with this controller.
            _logger = loggerFactory.CreateLogger<UserController>();
        }

        [HttpGet("current")]
        public async Task<UserDataContract> GetCurrentUserData()
        {
            var user = await _userService.GetCurrentUser();

            // A null from GetCurrentUser ends the request with NotFoundException before
            // preferences are read, so GetUserPerferences never receives a null user here.
            if (user is null)
            {
                throw new NotFoundException("Not Found");
            }

            var userPreference = await _userService.GetUserPerferences(user);

            // The contract merges identity fields from the user entity with the separately loaded
            // preferences; a field added to UserDataContract must be set here, or it is sent with
            // its default value.
            var userDataContract = new UserDataContract()
            {
                UserId = user.Id,
                UserName = user.UserName,
                Email = user.Email,
                GivenName = user.GivenName,
                FirstName = user.FirstName,
                LastName = user.LastName,
                UserPreference = userPreference
            };

            return userDataContract;
        }

        [HttpGet]
        public async Task<List<UserRowModel>> GetUserRowModels()
        {
            return await _userService.GetUserRowModels();
        }

        [HttpGet("{id}")]
        public async Task<UpdateUserContract> GetUser(Guid id)
        {
            return await _userService.GetUser(id);
        }

        /// <summary>
        /// The company and location routes call the same service method, and AccessScope alone
        /// selects which set of role ids comes back.
        /// </summary>
        [HttpGet("role/company/{userId}")]
        public async Task<List<Guid>> GetCompanyUserRoles(Guid userId)
        {
            return await _userService.GetUserRoles(userId, AccessScope.Company);
        }

        [HttpGet("role/location/{userId}")]
        public async Task<List<Guid>> GetLocationUserRoles(Guid userId)
        {
            return await _userService.GetUserRoles(userId, AccessScope.Location);
        }

        /// <summary>
        /// Permission reads mirror the role reads and return UpdatePermissionContract items in the
        /// shape the matching POST routes accept.
        /// </summary>
        [HttpGet("permission/company/{userId}")]
        public async Task<List<UpdatePermissionContract>> GetCompanyUserPermission(Guid userId)
        {
            return await _userService.GetUserPermissions(userId, AccessScope.Company);
        }

        [HttpGet("permission/location/{userId}")]
        public async Task<List<UpdatePermissionContract>> GetLocationUserPermission(Guid userId)
        {
            return await _userService.GetUserPermissions(userId, AccessScope.Location);
        }

        /// <summary>
        /// Either of the two permission string sets is enough to create a user, and the action
        /// returns the Guid that the service's CreateUser gives back.
        /// </summary>
        [HttpPost]
        [EitherPermission("SYSTEM_SETUP|MANAGE_COMPANY_ROLE", "SYSTEM_SETUP|MANAGE_LOCATION_ROLE")]
        public async Task<Guid> CreateUser([FromBody] UpdateUserContract user)
        {
            return await _userService.CreateUser(user);
        }

        /// <summary>
        /// Location roles require the MANAGE_LOCATION_ROLE set through AllPermission, while company
        /// roles below require MANAGE_COMPANY_ROLE; the posted id list goes to UpsertUserRole
        /// unchanged.
        /// </summary>
        [HttpPost("role/location/{userId}")]
        [AllPermission("SYSTEM_SETUP|MANAGE_LOCATION_ROLE")]
        public async Task UpsertLocationUserRoles(Guid userId, [FromBody] List<Guid> roleIds)
        {
            await _userService.UpsertUserRole(userId, roleIds, AccessScope.Location);
        }

        [HttpPost("role/company/{userId}")]
        [AllPermission("SYSTEM_SETUP|MANAGE_COMPANY_ROLE")]
        public async Task UpsertCompanyUserRoles(Guid userId, [FromBody] List<Guid> roleIds)
        {
            await _userService.UpsertUserRole(userId, roleIds, AccessScope.Company);
        }

        [HttpPost("permission/location/{userId}")]
        [AllPermission("SYSTEM_SETUP|MANAGE_LOCATION_ROLE")]
        public async Task UpsertLocationUserPermissions(Guid userId, [FromBody] List<UpdatePermissionContract> permissionContracts)
        {
            await _userService.UpsertUserPermission(userId, permissionContracts, AccessScope.Location);
        }

        [HttpPost("permission/company/{userId}")]
        [AllPermission("SYSTEM_SETUP|MANAGE_COMPANY_ROLE")]
        public async Task UpsertCompanyUserPermissions(Guid userId, [FromBody] List<UpdatePermissionContract> permissionContracts)
        {
            await _userService.UpsertUserPermission(userId, permissionContracts, AccessScope.Company);
        }

        [HttpPut("{id}")]
        [EitherPermission("SYSTEM_SETUP|MANAGE_COMPANY_ROLE", "SYSTEM_SETUP|MANAGE_LOCATION_ROLE")]
        public async Task UpdateUser(Guid id, [FromBody] UpdateUserContract user)
        {
            await _userService.UpdateUser(id, user);
        }

        /// <summary>
        /// The ids arrive in the POST body as an array and go to DeleteManyUser in one call.
        /// </summary>
        [HttpPost("deletemany")]
        [EitherPermission("SYSTEM_SETUP|MANAGE_COMPANY_ROLE", "SYSTEM_SETUP|MANAGE_LOCATION_ROLE")]
        public async Task DeleteManyUsers([FromBody] Guid[] ids)
        {
            await _userService.DeleteManyUser(ids);
        }

        /// <summary>
        /// Activation and deactivation share UpdateUserActive and differ only in the flag: true
        /// here, false in SetActiveFalse.
        /// </summary>
        [HttpGet("active/{id}")]
        [EitherPermission("SYSTEM_SETUP|MANAGE_COMPANY_ROLE", "SYSTEM_SETUP|MANAGE_LOCATION_ROLE")]
        public async Task SetActiveTrue(Guid id)
        {
            await _userService.UpdateUserActive(id, true);
        }

        [HttpGet("deactive/{id}")]
        [EitherPermission("SYSTEM_SETUP|MANAGE_COMPANY_ROLE", "SYSTEM_SETUP|MANAGE_LOCATION_ROLE")]
        public async Task SetActiveFalse(Guid id)
        {
            await _userService.UpdateUserActive(id, false);
        }

        [HttpPost("preference")]
        public async Task SetUserPreference([FromBody] UserPreferenceContract userPreference)
        {
            // Validation runs before the current user is fetched, so malformed preference data
            // fails with ModelInvalidException and no user lookup takes place.
            if (!ModelState.IsValid)
            {
                throw new ModelInvalidException("Malformed data");
            }
            var user = await _userService.GetCurrentUser();
            await _userService.SetUserPerferences(user, userPreference);
        }

        /// <summary>
        /// The target user comes from the body's UserId, not the route, and NewPIN is passed
        /// through as given.
        /// </summary>
        [HttpPut("updatepin")]
        [EitherPermission("SYSTEM_SETUP|MANAGE_COMPANY_ROLE", "SYSTEM_SETUP|MANAGE_LOCATION_ROLE")]
        public async Task UpdateUserPIN([FromBody] UpdateUserPINContract payload)
        {
            await _userService.UpdateUserPIN(payload.UserId, payload.NewPIN);
        }

        /// <summary>
        /// The route template has no placeholder for userId, so it binds from the query string.
        /// </summary>
        [HttpDelete("removepin")]
        [EitherPermission("SYSTEM_SETUP|MANAGE_COMPANY_ROLE", "SYSTEM_SETUP|MANAGE_LOCATION_ROLE")]
        public async Task RemoveUserPIN(Guid userId)
        {
            await _userService.RemoveUserPIN(userId);
        }

        [HttpGet("pinstatus")]
        public async Task<bool> CurrentUserPinStatus(Guid userId)
        {
            await _userService.GetCurrentUser();
            return _userService.IsHadUserPin(userId);
        }

        /// <summary>
        /// ServiceFilter resolves OnDebugFilter from dependency injection, so the filter must be
        /// registered there for this action to run.
        /// </summary>
        [HttpPut("changepassword")]
        [ServiceFilter(typeof(OnDebugFilter))]
        public async Task<IActionResult> ChangeCurrentUserPassword([FromBody] ChangePasswordModel userPassword)
        {
            if (!ModelState.IsValid)
            {
                throw new ModelInvalidException("Malformed data");
            }

            // The principal comes from IHttpContextAccessor and is the user of the request being
            // handled.
            var claimsPrincipal = _httpContextAccessor.HttpContext.User;
            var currentUser = await _userManager.GetUserAsync(claimsPrincipal);
            // ChangePasswordAsync checks currentPassword against the stored hash before it applies
            // newPassword, and it reports password failures through IdentityResult instead of
            // throwing.
            var result = await _userManager.ChangePasswordAsync(currentUser, userPassword.currentPassword, userPassword.newPassword);
            if (result.Succeeded)
            {
                _logger.LogInformation($"updated user password (ID: {currentUser.Id})");
                return Ok();
            }
            else
            {
                // All Identity error descriptions are joined with commas, so two failures "A" and
                // "B" give "A, B". The same text is logged and returned through a 400
                // HttpResponseException.
                var message = string.Join(", ", result.Errors.Select(x => x.Description));
                _logger.LogInformation("Fail to update user password (reasons: " + message + ")");
                throw new HttpResponseException(ErrorType.Operation, "Fail to update user password", message, 400);
            }
        }
    }
}
