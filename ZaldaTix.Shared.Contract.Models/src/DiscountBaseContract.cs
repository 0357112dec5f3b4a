/*
 * Describes a discount rule as virtual properties over BaseContract: its value and minimum
 * requirement, buy and get quantities, combining and automatic flags, and a timed window.
 */
using System;
using ZaldaTix.Shared.Data.Models.Enums;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class DiscountBaseContract : BaseContract
    {
        public virtual System.Guid DiscountID { get; set; }
        public virtual string Name { get; set; }
        public virtual string Code { get; set; }
        public virtual string Description { get; set; }
        public virtual decimal Value { get; set; }
        public virtual decimal MinRequirementValue { get; set; }
        /// <summary>
        /// Nullable enum; null when no buy source is set, and the same holds for GetAnyItemFrom.
        /// </summary>
        public virtual System.Nullable<DiscountBuyItemFrom> BuyAnyItemFrom { get; set; }
        public virtual int BuyQty { get; set; }
        public virtual System.Nullable<DiscountGetItemFrom> GetAnyItemFrom { get; set; }
        public virtual int GetQty { get; set; }
        /// <summary>
        /// Nullable link to another discount, left null when none is set.
        /// </summary>
        public virtual System.Nullable<System.Guid> NextOrderDiscountID { get; set; }
        public virtual bool IsCombinable { get; set; }
        public virtual bool IsAutomaticDiscount { get; set; }
        public virtual bool IsTimedEventDiscount { get; set; }
        /// <summary>
        /// Schedule parts are held as strings; this type sets no format for them.
        /// </summary>
        public virtual string DaysOfWeek { get; set; }
        public virtual bool IsAllDayEvent { get; set; }
        public virtual string StartTime { get; set; }
        public virtual string EndTime { get; set; }
        public virtual bool IsIndefinitelyDuration { get; set; }
        public virtual string StartDate { get; set; }
        public virtual string EndDate { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
