/*
 * Names a payment type under an int key.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class PaymentTypeBaseContract : BaseContract
    {
        public virtual int PaymentTypeID { get; set; }
        public virtual string Name { get; set; }
    }
}
