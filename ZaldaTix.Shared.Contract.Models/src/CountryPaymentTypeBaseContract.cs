/*
 * Links a country to a payment type through int keys, over BaseContract.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class CountryPaymentTypeBaseContract : BaseContract
    {
        public virtual int CountryPaymentTypeID { get; set; }
        public virtual int PaymentTypeID { get; set; }
        public virtual int CountryID { get; set; }
    }
}
