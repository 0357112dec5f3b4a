/*
 * Describes a currency with an int key, name, symbol, labels, a double rounding step and an int
 * count of decimals.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class CurrencyBaseContract : BaseContract
    {
        public virtual int CurrencyID { get; set; }
        public virtual string Name { get; set; }
        public virtual string Symbol { get; set; }
        public virtual double Rounding { get; set; }
        public virtual int Decimals { get; set; }
        public virtual string Label { get; set; }
        public virtual string SubLabel { get; set; }
    }
}
