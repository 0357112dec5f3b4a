/*
 * A tax with a rate, a type and a calculation type that is either standalone or a component of a
 * combined tax, plus an optional liability account.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class Tax : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid TaxID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public bool IsTaxComponent { get; set; }
        public decimal Rate { get; set; }
        public TaxType TaxType { get; set; }
        public TaxCalculationType TaxCalculationType { get; set; }
        public Guid? CombinedTaxID { get; set; }
        [ForeignKey("CombinedTaxID")]
        public Tax CombinedTax { get; set; }
        /// <summary>
        /// InverseProperty pairs this list with CombinedTax, so Entity Framework builds one
        /// self-referencing relationship in which a combined tax lists the taxes whose
        /// CombinedTaxID points at it.
        /// </summary>
        [InverseProperty(nameof(CombinedTax))]
        public virtual List<Tax> TaxComponents { get; set; }
        public Guid? LiabilityAccountID { get; set; }
        public Account LiabilityAccount { get; set; }
    }
}
