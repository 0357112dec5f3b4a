/*
 * Describes a unit under an int key within a class, with an optional reference unit, a base flag,
 * and conversion and factor values held as doubles.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class UOMBaseContract : BaseContract
    {
        public virtual int UOMID { get; set; }
        public virtual string Symbol { get; set; }
        public virtual string Description { get; set; }
        public virtual int UOMClassID { get; set; }
        public virtual int? ReferenceUOMID { get; set; }
        public virtual bool IsBaseUOM { get; set; }
        public virtual double Conversion { get; set; }
        public virtual double Factor { get; set; }
    }
}
