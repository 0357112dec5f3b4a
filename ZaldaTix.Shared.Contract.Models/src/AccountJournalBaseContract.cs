/*
 * Holds an account journal's fields as virtual get/set properties over BaseContract, with no logic
 * or validation of its own, so unset members keep their type defaults.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class AccountJournalBaseContract : BaseContract
    {
        public virtual System.Guid AccountJournalID { get; set; }
        public virtual string Code { get; set; }
        public virtual System.DateTime CreateDate { get; set; }
        public virtual System.Guid WriteUID { get; set; }
        public virtual System.Guid CurrencyID { get; set; }
        public virtual System.Guid CreateUID { get; set; }
        public virtual System.Guid CompanyID { get; set; }
        /// <summary>
        /// The default debit and credit account references are nullable ints and may be left unset.
        /// </summary>
        public virtual System.Nullable<int> DefaultDebitAccountID { get; set; }
        public virtual System.Nullable<int> DefaultCreditAccountID { get; set; }
        public virtual System.DateTime WriteDate { get; set; }
        public virtual System.Guid LossAccountID { get; set; }
        public virtual string Name { get; set; }
        public virtual string Type { get; set; }
    }
}
