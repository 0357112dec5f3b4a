/*
 * Abstract broadband contract data on BaseContract: download speed, contract id, start date,
 * months and charge, each virtual so subclasses can override it.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class BroadbandContractBaseContract : BaseContract
    {
        public virtual Int32 DownloadSpeed { get; set; }
        public virtual Int32 ContractId { get; set; }
        public virtual DateTime StartDate { get; set; }
        public virtual Int32 Months { get; set; }
        public virtual Decimal Charge { get; set; }
    }
}
