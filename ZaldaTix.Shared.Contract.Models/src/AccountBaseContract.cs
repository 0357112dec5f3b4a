/*
 * Carries an account's data as plain settable properties on top of BaseContract; every member is
 * virtual, so a derived contract can override it.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class AccountBaseContract : BaseContract
    {
        public virtual System.Guid AccountID { get; set; }
        public virtual string Note { get; set; }
        public virtual string Name { get; set; }
        public virtual System.Guid CreateUser { get; set; }
        public virtual bool InActive { get; set; }
        public virtual string Description { get; set; }
        /// <summary>
        /// Nullable, so an account can carry no currency.
        /// </summary>
        public virtual System.Nullable<int> CurrencyID { get; set; }
        public virtual System.Guid AccountTypeID { get; set; }
        public virtual string Code { get; set; }
        public virtual bool Reconcile { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
