/*
 * Holds service charge options: switches for automatic charging, comps and discount order, a
 * minimum guest count, a default rate and an optional tax.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ServiceChargeSettingBaseContract : BaseContract
    {
        public virtual Guid ServiceChargeSettingID { get; set; }
        public virtual bool IsAutomaticServiceChargeEnabled { get; set; }
        public virtual bool IsIncludeComp { get; set; }
        public virtual bool IsCalculateAfterDiscount { get; set; }

        public virtual int MinGuestCount { get; set; }

        /// <summary>
        /// DefaultRate is a double, unlike the decimal rates elsewhere.
        /// </summary>
        public virtual double DefaultRate { get; set; }
        public virtual Guid? TaxID { get; set; }

        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
