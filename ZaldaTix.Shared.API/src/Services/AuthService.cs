/*
 * Signs in users by checking that their email is confirmed, logging the login, issuing a JWT and
 * possibly clocking them in. Each token is signed with HMAC-SHA256 using a per-location-tenant
 * secret, which is the tenant id encrypted with its location's key and IV. That secret is computed
 * once and kept in a dictionary inside IMemoryCache, shared by all requests. Token lifetime comes
 * from the user's tenant OperationalSettings. FindUserByPin supports PIN-based lookup.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Logging;


namespace ZaldaTix.Shared.API.Services
{
    public class AuthService : IAuthService
    {
        private readonly DefaultDbContext _dbContext;
        private readonly JwtOptions _jwtOptions;
        private readonly UserManager<ApplicationUser> _userManager;
        private readonly IMemoryCache _cache;
        private readonly ILogService _logService;
        /// <summary>
        /// Cache entry holding a Dictionary from location tenant id to its signing secret.
        /// </summary>
        private const string TENANT_SECRET_KEY_CACHE_KEY = "Tenant-Secret-Token-Keys";
        private readonly ITimeClockService _timeClockService;

        public AuthService(DefaultDbContext dbContext, IOptions<JwtOptions> jwtOptions, UserManager<ApplicationUser> userManager, ILogService logService, ITimeClockService timeClockService, IMemoryCache cache)
        {
            _userManager = userManager;
            _dbContext = dbContext;
            _cache = cache;
            _jwtOptions = jwtOptions.Value;
            _logService = logService;
            _timeClockService = timeClockService;

        }
        /// <summary>
        /// Builds the claims, resolves the signing secret and lifetime, and returns the serialized
        /// token.
        /// </summary>
        private async Task<string> IssueToken(ApplicationUser user, Guid locationTenantIdentifierID)
        {
            // LinkedSocials is the comma-joined list of external login providers, empty when the
            // user has none. IssueViaLocationTenantIdentifierID records which location tenant
            // issued the token.
            var claims = new Claim[]
            {

                new Claim(ClaimTypes.NameIdentifier, user.Id.ToString()),
                new Claim(ClaimTypes.Name, user.Email),
                new Claim(JwtRegisteredClaimNames.Sub, user.Email),
                new Claim(JwtRegisteredClaimNames.Jti, Guid.NewGuid().ToString()),
                new Claim("LinkedSocials", String.Join(',',(await _userManager.GetLoginsAsync(user)).Select(c=>c.LoginProvider))),
                new Claim("CompanyID",user.CompanyID.ToString()),
                new Claim("IssueViaLocationTenantIdentifierID",locationTenantIdentifierID.ToString())
            };


            // When the cache holds no dictionary, a new one is made for this call and is stored in
            // the cache only if a secret is computed below.
            if (!_cache.TryGetValue(TENANT_SECRET_KEY_CACHE_KEY, out Dictionary<Guid, string> cachedTenantSecretKey))
            {
                cachedTenantSecretKey = new Dictionary<Guid, string>();
            }

            string securityToken;

            // The dictionary is shared through the cache by every request, so it is read and written
            // under a lock on itself.
            lock (cachedTenantSecretKey)
            {
                // A cached secret is reused as is, so a changed location key or IV does not affect
                // new tokens while the cache still holds the entry.
                if (cachedTenantSecretKey.TryGetValue(locationTenantIdentifierID, out string tenantSecretKey))
                {
                    securityToken = tenantSecretKey;
                }
                else
                {
                    // The tenant's location must be loaded with its EncryptionKey and
                    // EncryptionIV, because they are the inputs to the secret.
                    var location = _dbContext.TenantIdentifiers.Include(a => a.Location).FirstOrDefault(a => a.TenantIdentifierID == locationTenantIdentifierID).Location;
                    EncryptionOptions encryption = new EncryptionOptions { Key = location.EncryptionKey, IV = location.EncryptionIV };
                    securityToken = Encryption.Encrypt(locationTenantIdentifierID.ToString(), encryption);
                    cachedTenantSecretKey[locationTenantIdentifierID] = securityToken;
                    _cache.Set(TENANT_SECRET_KEY_CACHE_KEY, cachedTenantSecretKey);
                }
            }

            // The UTF-8 bytes of the encrypted string are the HMAC-SHA256 key.
            var securityKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(securityToken));
            var signingCredentials = new SigningCredentials(securityKey, SecurityAlgorithms.HmacSha256);

            // The lifetime comes from the user's own tenant, not from the location tenant passed
            // in.
            var opsSetting = _dbContext.OperationalSettings.FirstOrDefault(a => a.TenantIdentifierID == user.TenantIdentifierID);
            int loginTimeOutInMinutes = 10080;

            // Examples: no settings row or 0 keeps the 10080-minute default; 30 gives 30; -5 also
            // falls back to 10080.
            if (opsSetting?.LoginTimeOutInMinutes != 0 && opsSetting != null)
            {
                loginTimeOutInMinutes = opsSetting?.LoginTimeOutInMinutes > 0 ? opsSetting.LoginTimeOutInMinutes : 10080;
            }

            // The issuer is used as both issuer and audience, and the expiry is computed from
            // DateTime.Now.
            var token = new JwtSecurityToken(_jwtOptions.issuer,
                _jwtOptions.issuer,
                claims,
                expires: DateTime.Now.AddMinutes(loginTimeOutInMinutes),
                signingCredentials: signingCredentials);

            // The kid header carries the location tenant id, naming which tenant secret signed the
            // token.
            token.Header.Add("kid", locationTenantIdentifierID.ToString());

            return new JwtSecurityTokenHandler().WriteToken(token);
        }

        /// <summary>
        /// The order is fixed: an unconfirmed email throws InvalidActionException before anything
        /// is logged or issued, and clock-in happens only after a token exists. locationID is used
        /// as the location tenant identifier.
        /// </summary>
        public async Task<AuthModel> ValidateAndGenerateToken(ApplicationUser user, Guid locationID)
        {
            if (!(await _userManager.IsEmailConfirmedAsync(user)))
                throw new InvalidActionException("You must have a confirmed email to log in.");

            await _logService.WriteAsync(LogType.Information, user.UserName, "AuthService", "ValidateAndGenerateToken", $"User logged in (ID: {user.Id})", $"User logged in (ID: {user.Id})");

            var token = await IssueToken(user, locationID);
            
            await AutomaticClockIn(user);

            // The second argument is passed as an empty string.
            return AuthModel.AuthSuccess(token, "");

        }


        /// <summary>
        /// Clocks the user in only when all three conditions hold: the first TimeClockSettings row
        /// has PromptAtSignIn, the user is required to use the time clock, and their latest entry
        /// is SignOut. A user already signed in is left unchanged.
        /// </summary>
        public async Task AutomaticClockIn(ApplicationUser user)
        {
            var timeClockSettings = _dbContext.TimeClockSettings.FirstOrDefault();
            bool isAuto = timeClockSettings?.PromptAtSignIn ?? false;
            var timeClockDetail = await _timeClockService.GetTimeClockDetail(user.Id, false);
            if (isAuto && timeClockDetail.IsRequiredTimeClock && timeClockDetail.LatestStatus == Data.Models.Enums.TimeClockType.SignOut)
            {
                await _timeClockService.Create(new TimeClockContract
                {
                    ApplicationUserId = user.Id,
                    Type = Data.Models.Enums.TimeClockType.SignIn
                });
            }
        }


        /// <summary>
        /// Loads every user with their pins into memory, then returns the first whose pins include
        /// the code. It returns null when none match; if two users share a pin, the first loaded
        /// wins.
        /// </summary>
        public ApplicationUser FindUserByPin(string pincode)
        {
            return _dbContext.ApplicationUsers.Include(a => a.UserPins).ToList().FirstOrDefault(a => a.UserPins.FirstOrDefault(p => p.Pin == pincode) != null);
        }
    }
}
