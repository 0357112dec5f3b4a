/*
 * Describes a customer tab with start and stop times, and sale and tax figures held as doubles
 * rather than decimals.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class TabBaseContract : BaseContract
    {
        public virtual Guid TabID { get; set; } 
        /// <summary>
        /// Customer and CustomerID are both Guids and separate members, and nothing here keeps them
        /// equal.
        /// </summary>
        public virtual Guid Customer { get; set; } 
        public virtual Guid CustomerID { get; set; } 
        public virtual DateTime StartTime { get; set; } 
        public virtual DateTime StopTime { get; set; } 
        public virtual double TotalSale { get; set; } 
        public virtual double TotalTax { get; set; } 
    }

    public class TabContract : TabBaseContract
    {
    }
}
