/*
 * Extends the Identity user manager with a tenant-scoped role assignment. A role is looked up by
 * name within one tenant, and the membership row carrying that tenant is written straight through
 * the injected database context. All other user operations fall through to the base manager and
 * its store.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.Data
{
    public class CustomUserManager : UserManager<ApplicationUser>
    {
        /// <summary>
        /// Used directly for the tenant-aware role lookup and insert, instead of going through the
        /// store.
        /// </summary>
        private readonly DefaultDbContext _dbContext;

        public CustomUserManager(
            IUserStore<ApplicationUser> store,
            IOptions<IdentityOptions> optionsAccessor,
            IPasswordHasher<ApplicationUser> passwordHasher,
            System.Collections.Generic.IEnumerable<IUserValidator<ApplicationUser>> userValidators,
            System.Collections.Generic.IEnumerable<IPasswordValidator<ApplicationUser>> passwordValidators,
            ILookupNormalizer keyNormalizer,
            IdentityErrorDescriber errors,
            IServiceProvider services,
            ILogger<UserManager<ApplicationUser>> logger,
            DefaultDbContext dbContext)
            : base(
                  store,
                  optionsAccessor,
                  passwordHasher,
                  userValidators,
                  passwordValidators,
                  keyNormalizer,
                  errors,
                  services,
                  logger)
        {

            _dbContext = dbContext;
        }

        /// <summary>
        /// Overload of the base two-argument method: callers must pass the tenant, and the role
        /// must belong to that tenant.
        /// </summary>
        public async Task<IdentityResult> AddToRoleAsync(ApplicationUser user, string roleName, Guid tenantIdentifierID)
        {
            ThrowIfDisposed();
            // Both sides are upper-cased, so "admin" finds a role named "Admin", but only among
            // roles of the given tenant.
            var role = await _dbContext.Roles.FirstOrDefaultAsync(i => i.Name.ToUpper() == roleName.ToUpper() && i.TenantIdentifierID == tenantIdentifierID);
            if (role == null)
            {
                return IdentityResult.Failed(new IdentityError { Code = "RoleNotExist", Description = $"Role is not exist on tenant" });

            }
            ApplicationUserRole userRole = new ApplicationUserRole()
            {
                UserId = user.Id,
                RoleId = role.Id,
                TenantIdentifierID = tenantIdentifierID
            };

            _dbContext.UserRoles.Add(userRole);

            // Saves at once; no check is made here for an existing row with the same user, role
            // and tenant.
            await _dbContext.SaveChangesAsync();
            return IdentityResult.Success;
        }
    }
}
