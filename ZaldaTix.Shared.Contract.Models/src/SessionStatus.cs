/*
 * Names a session status under an int key; the concrete subclass adds nothing.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class SessionStatusBaseContract : BaseContract
    {
        public virtual int SessionStatusID { get; set; }
        public virtual string Name { get; set; }
    }

    public class SessionStatusContract : SessionStatusBaseContract
    {
    }
}
