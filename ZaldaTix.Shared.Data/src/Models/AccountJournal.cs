/*
 * Defines a journal record with a Guid key created in code, a code, name and type, the company and
 * currency it belongs to, default debit and credit accounts, a loss account and create and write
 * audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class AccountJournal : EntityBase
    {
        #region Properties

        /// <summary>
        /// The database does not generate this key, so the initializer supplies it.
        /// </summary>
        [Key]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)]
        [Required]
        public Guid AccountJournalID { get; set; } = Guid.NewGuid();
        public string Code { get; set; }
        public DateTime CreateDate { get; set; }
        public Guid WriteUID { get; set; }
        public Guid CurrencyID { get; set; }
        public Guid CreateUID { get; set; }
        public Guid CompanyID { get; set; }
        public int? DefaultDebitAccountID { get; set; }
        public int? DefaultCreditAccountID { get; set; }
        public DateTime WriteDate { get; set; }
        public Guid LossAccountID { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }

        #endregion
    }
}
