/*
 * Abstract mobile contract data on BaseContract: mobile number held as a string, contract id,
 * start date, months and charge, all virtual.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class MobileContractBaseContract : BaseContract
    {
        public virtual String MobileNumber { get; set; }
        public virtual Int32 ContractId { get; set; }
        public virtual DateTime StartDate { get; set; }
        public virtual Int32 Months { get; set; }
        public virtual Decimal Charge { get; set; }
    }
}
