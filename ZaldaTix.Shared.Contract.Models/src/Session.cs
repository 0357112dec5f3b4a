/*
 * Describes a session by Guid with an int user and start and stop times; the concrete subclass
 * adds nothing.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class SessionBaseContract : BaseContract
    {
        public virtual Guid SessionID { get ; set; } 
        public virtual int User { get ; set; } 
        public virtual DateTime StartTime { get ; set; } 
        public virtual DateTime StopTime { get ; set; } 
    }

    public class SessionContract : SessionBaseContract
    {
    }
}
