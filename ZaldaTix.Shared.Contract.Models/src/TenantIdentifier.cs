/*
 * Describes a tenant by Guid with a name, a note, subdomain text and optional company and location
 * links; the concrete subclass adds nothing.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class TenantIdentifierBaseContract : BaseContract
    {
        public virtual Guid TenantIdentifierID { get; set; }
        public virtual string Name { get; set; }
        public virtual string Note { get; set; }
        public virtual Guid? CompanyID { get; set; }
        public virtual Guid? LocationID { get; set; }
        public virtual string SubDomain { get; set; }
    }

    public class TenantIdentifierContract : TenantIdentifierBaseContract
    {
    }
}
