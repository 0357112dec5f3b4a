/*
 * Abstract TV contract data on BaseContract: contract id, start date, months and charge, with no
 * speed or number field.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class TvContractBaseContract : BaseContract
    {
        public virtual Int32 ContractId { get; set; }
        public virtual DateTime StartDate { get; set; }
        public virtual Int32 Months { get; set; }
        public virtual Decimal Charge { get; set; }
    }
}
