/*
 * Carries one application log entry as virtual properties over BaseContract.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class AppLogBaseContract : BaseContract
    {
        public virtual System.Guid AppLogID { get; set; }
        /// <summary>
        /// Plain bool, so a newly created entry reads as unread until it is set true.
        /// </summary>
        public virtual bool IsRead { get; set; }
        public virtual string Name { get; set; }
        /// <summary>
        /// Keeps the offset of the logged moment with it.
        /// </summary>
        public virtual System.DateTimeOffset DateTime { get; set; }
        public virtual string User { get; set; }
        public virtual string Source { get; set; }
        public virtual string Action { get; set; }
        public virtual string Message { get; set; }
        public virtual string Description { get; set; }
    }
}
