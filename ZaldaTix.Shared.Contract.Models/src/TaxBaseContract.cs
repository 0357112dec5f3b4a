/*
 * Describes a tax with a decimal rate; IsTaxComponent and the nullable CombinedTaxID hold a link
 * to another tax, beside a nullable liability account.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class TaxBaseContract : BaseContract
    {
        public virtual Guid TaxID { get; set; }
        public virtual string Name { get; set; }
        public virtual bool IsTaxComponent { get; set; }
        public virtual Guid? CombinedTaxID { get; set; }
        public virtual Guid? LiabilityAccountID { get; set; }
        public virtual decimal Rate { get; set; }

        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
