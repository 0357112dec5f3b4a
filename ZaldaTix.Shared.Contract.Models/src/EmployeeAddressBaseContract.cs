/*
 * Joins an employee to an address by their Guid keys, with an optional tenant identifier.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class EmployeeAddressBaseContract : BaseContract
    {
        public virtual System.Guid EmployeeAddressID { get; set; }
        public virtual System.Guid EmployeeID { get; set; }
        public virtual System.Guid AddressID { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
