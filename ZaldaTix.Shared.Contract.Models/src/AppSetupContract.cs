using System;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Result of checking a setup code: the company and location it sets up.
    /// </summary>
    public class AppSetupContract
    {
        public Guid CompanyID { get; set; }
        public Guid CompanyTenantIdentifierID { get; set; }
        public Guid LocationID { get; set; }
        public Guid LocationTenantIdentifierID { get; set; }
        public Guid LocationSetupID { get; set; }
        public bool IsValid { get; set; }
    }
}
