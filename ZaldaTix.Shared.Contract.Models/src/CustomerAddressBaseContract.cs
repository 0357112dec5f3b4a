/*
 * Joins a customer to an address by their Guid keys, with an optional tenant identifier.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class CustomerAddressBaseContract : BaseContract
    {
        public virtual System.Guid CustomerAddressID { get; set; }
        public virtual System.Guid CustomerID { get; set; }
        public virtual System.Guid AddressID { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
