/*
 * Pairs a Guid key with a name, over BaseContract.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class CountryCodeBaseContract : BaseContract
    {
        public virtual System.Guid CountryCodeID { get; set; }
        public virtual string Name { get; set; }
    }
}
