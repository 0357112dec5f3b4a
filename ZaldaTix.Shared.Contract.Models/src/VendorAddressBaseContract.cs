/*
 * Abstract link record joining one vendor to one address by Guids, with its own Guid and an
 * optional tenant.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class VendorAddressBaseContract : BaseContract
    {
        public virtual Guid VendorAddressID { get; set; }
        public virtual Guid VendorID { get; set; }
        public virtual Guid AddressID { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
