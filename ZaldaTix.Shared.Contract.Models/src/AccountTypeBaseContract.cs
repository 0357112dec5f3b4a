/*
 * Describes an account type as virtual properties over BaseContract; its create and write times
 * are DateTimeOffset values, which keep the offset alongside the moment.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class AccountTypeBaseContract : BaseContract
    {
        public virtual System.Guid AccountTypeID { get; set; }
        public virtual string Name { get; set; }
        public virtual string Note { get; set; }
        public virtual System.DateTimeOffset WriteDate { get; set; }
        public virtual System.DateTimeOffset CreateDate { get; set; }
        public virtual bool IncludeInitialBalance { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
