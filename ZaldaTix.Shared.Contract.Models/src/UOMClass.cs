/*
 * Names a unit class under an int key; the concrete subclass adds nothing.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class UOMClassBaseContract : BaseContract
    {
        public virtual int UOMClassID { get; set; }
        public virtual string Name { get; set; }        
    }

    public class UOMClassContract : UOMClassBaseContract
    {
    }
}
