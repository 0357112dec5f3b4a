/*
 * Enumerates two access scopes, Location and Company; Location is the default zero value.
 */
namespace ZaldaTix.Shared.API.Services
{
    public enum AccessScope
    {
        Location,
        Company
    }
}
