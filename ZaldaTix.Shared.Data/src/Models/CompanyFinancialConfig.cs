/*
 * Defines a company's financial settings: whether multiple currencies are enabled and a default
 * currency, linked by a Guid to the company it configures.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class CompanyFinancialConfig : TenantSoftDeleteEntityBase
    {
        #region Properties
        [Key]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)]
        [Required]
        public Guid CompanyFinancialConfigID { get; set; } = Guid.NewGuid();
        public bool MultiCurrency { get; set; }
        /// <summary>
        /// Non-nullable, so a default currency is always required even when MultiCurrency is off.
        /// </summary>
        public int DefaultCurrencyID { get; set; }
        public Currency DefaultCurrency { get; set; }

        #endregion

        #region Association
        public Guid CompanyID { get; set; }
        public Company Company { get; set; }
        #endregion
    }
}
