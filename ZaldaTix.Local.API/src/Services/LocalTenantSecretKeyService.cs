/*
 * Supplies a secret key for a tenant identifier by encrypting the identifier's string form with
 * the key and IV stored on its location. Results are kept in a dictionary held in the memory
 * cache, so each identifier hits the database only once. When the dictionary is missing, a new one
 * is created; when the identifier isn't in it, the method opens its own scope, loads the
 * identifier with its location, encrypts, and writes the dictionary back to the cache.
 */
using System;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.Data.DataContexts;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Local.API.Services
{
    public class LocalTenantSecretKeyService : ITenantSecretKeyService
    {
        private const string TENANT_SECRET_KEY_CACHE_KEY = "Tenant-Secret-Token-Keys";
        private readonly IMemoryCache _cache;
        private readonly IServiceProvider _serviceProvider;
        public LocalTenantSecretKeyService(IServiceProvider serviceProvider, IMemoryCache cache)
        {
            _cache = cache;
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// An unknown identifier returns string.Empty, and that result isn't cached, so every call
        /// with it queries the database again.
        /// </summary>
        public string GetTenantSecretKey(Guid locationTenantIdentifierID)
        {
            // made this less hacky by getting and setting once into cache
            if(!_cache.TryGetValue(TENANT_SECRET_KEY_CACHE_KEY, out Dictionary<Guid, string> tenantSecretTokenKeyCache))
            {
                // Created empty when the cache holds no dictionary yet; it enters the cache only
                // after a key has been computed.
                tenantSecretTokenKeyCache = new Dictionary<Guid, string>();
            }
            // The dictionary is shared through the cache with AuthService and every request, so it
            // is read and written under a lock on itself.
            lock (tenantSecretTokenKeyCache)
            {
                if (tenantSecretTokenKeyCache.TryGetValue(locationTenantIdentifierID, out var secreteKey))
                {
                    return secreteKey;
                }
                // The service keeps only the provider, so it opens its own scope to get a
                // DbContext.
                using (var scope = _serviceProvider.CreateScope())
                using (var dbContext = scope.ServiceProvider.GetRequiredService<DefaultDbContext>())
                {
                    var tenantIdentityModel = dbContext
                        .TenantIdentifiers
                        .Include(a => a.Location)
                        .FirstOrDefault(t => t.TenantIdentifierID == locationTenantIdentifierID);
                    if (tenantIdentityModel == null)
                    {
                        return string.Empty;
                    }

                    // The Include loads this navigation, so it must not be null here; an
                    // identifier whose location can't be found would fail on the next lines.
                    var locationModel = tenantIdentityModel.Location;
                    var options = new EncryptionOptions {
                        Key = locationModel.EncryptionKey,
                        IV = locationModel.EncryptionIV
                    };
                    var cipherText = Encryption.Encrypt(locationTenantIdentifierID.ToString(), options);
                    tenantSecretTokenKeyCache[locationTenantIdentifierID] = cipherText;
                
                    // after update tenantSecretTokenKeyCache
                    _cache.Set(TENANT_SECRET_KEY_CACHE_KEY, tenantSecretTokenKeyCache);
                    return cipherText;
                }
            }
        }
    }
}
