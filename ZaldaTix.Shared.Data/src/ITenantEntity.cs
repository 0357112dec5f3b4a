using System;

namespace ZaldaTix.Shared.Data
{
    /// <summary>
    /// A row owned by one tenant (company or location); only these are reported to DbContextEventListener.
    /// </summary>
    public interface ITenantEntity
    {
        Guid? TenantIdentifierID { get; set; }
    }
}
