/*
 * Holds a company's currency settings: a multi-currency flag, an int default currency key and the
 * owning company's Guid.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class CompanyFinancialConfigBaseContract : BaseContract
    {
        public virtual System.Guid CompanyFinancialConfigID { get; set; }
        public virtual bool MultiCurrency { get; set; }
        public virtual int DefaultCurrencyID { get; set; }
        public virtual System.Guid CompanyID { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
