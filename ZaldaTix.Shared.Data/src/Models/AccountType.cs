/*
 * Defines a company-scoped account type that groups accounts, with a required name, a note, write
 * and create timestamps and a flag for including an initial balance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class AccountType : TenantSoftDeleteEntityBase
    {
        #region Properties
        [Key]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)]
        [Required]
        public Guid AccountTypeID { get; set; } = Guid.NewGuid();

        [Required]
        public string Name { get; set; }

        public string Note { get; set; }

        public DateTimeOffset WriteDate { get; set; }

        public DateTimeOffset CreateDate { get; set; }

        public bool IncludeInitialBalance { get; set; }

        #endregion

        /// <summary>
        /// Inverse side of Account.AccountType; holds each account whose AccountTypeID points to
        /// this type.
        /// </summary>
        public virtual ICollection<Account> Accounts { get; set; }

    }
}
