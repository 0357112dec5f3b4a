/*
 * Registers clients with fresh token keys and checks incoming keys against the active clients'
 * keys kept in a shared memory cache. FlushClientTokenKeysCache reloads that list from the
 * database; the constructor calls it when the entry is missing or empty, and registration calls it
 * after saving so a new key is accepted at once.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public class ClientService : DataRepositoryBase<Client>, IClientService
    {
        private const string VALID_TOKEN_KEY_CACHE_KEY = "Valid-Client-Token-Keys";

        private readonly DefaultDbContext _dbContext;
        private readonly IMemoryCache _cache;

        public ClientService(DefaultDbContext dbContext, IMemoryCache memoryCache) : base(dbContext, e => e.Clients, e => e.ClientID, (e, id) => e.ClientID = id)
        {
            _dbContext = dbContext;
            _cache = memoryCache;

            // Refills the cache when the entry is absent or holds an empty list, so an empty
            // result is reloaded on each construction rather than kept for its full minute.
            if (_cache.TryGetValue(VALID_TOKEN_KEY_CACHE_KEY, out List<string> validTokenKeys))
            {
                if (validTokenKeys.Count() == 0)
                {
                    FlushClientTokenKeysCache();
                }
            }
            else
            {
                FlushClientTokenKeysCache();
            }
        }

        public async Task<string> RegisterNewClient(string name, ClientType type)
        {
            // Format N gives 32 hex digits with no hyphens.
            var newTokenKey = Guid.NewGuid().ToString("N");

            var newClient = new Client
            {
                TokenKey = newTokenKey,
                Name = name,
                Type = type,
                RegisteredOn = DateTime.Now,
                IsActive = true
            };

            _dbContext.Clients.Add(newClient);

            if (type == ClientType.POSTerminal)
            {
                _dbContext.PosTerminals.Add(new PosTerminal
                {
                    ClientID = newClient.ClientID
                });
            }

            await _dbContext.SaveChangesAsync();

            FlushClientTokenKeysCache();

            return newTokenKey;
        }

        public bool ValidateClientToken(string deviceTokenKey)
        {
            // Trims surrounding whitespace before the lookup; a null key stays null.
            deviceTokenKey = deviceTokenKey?.Trim();
            return GetValidTokenKeys().Contains(deviceTokenKey);
        }

        private List<string> FlushClientTokenKeysCache()
        {
            // Ignoring query filters lets IsActive alone decide which keys are valid.
            var validTokenKeys = _dbContext
                .Clients
                .AsNoTracking()
                .IgnoreQueryFilters()
                .Where(c => c.IsActive)
                .Select(c => c.TokenKey)
                .ToList();

            // The entry expires 60 seconds after being set, so a client deactivated elsewhere
            // keeps passing validation until expiry or the next flush.
            _cache.Set(VALID_TOKEN_KEY_CACHE_KEY, validTokenKeys, TimeSpan.FromSeconds(60.0d));

            return validTokenKeys;
        }

        private List<string> GetValidTokenKeys()
        {
            if (_cache.TryGetValue(VALID_TOKEN_KEY_CACHE_KEY, out List<string> validTokenKeys))
                return validTokenKeys;

            return FlushClientTokenKeysCache();
        }
    }
}
