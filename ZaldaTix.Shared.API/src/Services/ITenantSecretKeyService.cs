/*
 * Declares a synchronous lookup that returns a location's tenant secret key as a string.
 */
using System;

namespace ZaldaTix.Shared.API.Services
{
    public interface ITenantSecretKeyService
    {
        string GetTenantSecretKey(Guid locationID);
    }
}
