/*
 * Hands out a version stamp per key and location tenant from the memory cache. The first Get
 * stores the current UTC time as digits for one day, later Gets return the same stamp, and Remove
 * makes the next Get create a fresh one.
 */
using System;
using Microsoft.Extensions.Caching.Memory;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using ZaldaTix.Shared.API.Services;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Data.Common;

namespace ZaldaTix.Shared.API.Utils
{
    public class VersionCache : IVersionCache
    {
        private IMemoryCache _cache;
        private IServiceProvider _serviceProvider;

        public VersionCache(IMemoryCache cache, IServiceProvider serviceProvider)
        {
            _cache = cache;
            _serviceProvider = serviceProvider;
        }

        public string Get(string key)
        {
            return _cache.GetOrCreate(
                keyWithTenantId(key), 
                entry => {
                    entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromDays(1);
                    // The format yyyyMMddHHmmssffff gives 18 digits, down to ten-thousandths of a
                    // second.
                    return DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                });
        }

        public void Remove(string key)
        {
            _cache.Remove(keyWithTenantId(key));
        }

        private string keyWithTenantId(string key) {
            using (var scope = _serviceProvider.CreateScope()) {
                var apiContext = scope.ServiceProvider.GetRequiredService<ApiContext>();
                var tenantId =  apiContext.GetLocationTenantId();
                // Without a tenant id the key ends in an underscore, so "menu" becomes "menu_",
                // shared by every request that lacks a tenant.
                string additionInformation = tenantId.HasValue ? tenantId.Value.ToString() : "";
                return key + "_" + additionInformation;
            }
        }
    }
}
