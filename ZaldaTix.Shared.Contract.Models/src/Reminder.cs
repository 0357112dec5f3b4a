/*
 * Holds a reminder message with a plain DateTime, which carries no offset, and a concrete subclass
 * that adds nothing.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ReminderBaseContract : BaseContract
    {
        public virtual Guid ReminderID { get; set; }
        public virtual string Message { get; set; }
        public virtual DateTime ReminderDateTime { get; set; }
    }

    public class ReminderContract : ReminderBaseContract
    {
    }
}
