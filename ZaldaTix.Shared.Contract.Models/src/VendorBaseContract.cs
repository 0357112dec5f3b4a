/*
 * Shared vendor fields; every property is virtual so derived vendor contracts can override it.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Abstract base for vendor records.
    /// </summary>
    public abstract class VendorBaseContract : BaseContract
    {
        public virtual Guid VendorID { get; set; }
        public virtual string Name { get; set; }
        public virtual string Email { get; set; }
        public virtual string Phone { get; set; }
        public virtual string Note { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
