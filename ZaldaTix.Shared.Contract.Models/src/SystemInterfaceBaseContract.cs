/*
 * Describes a system interface by its Uri, a device identifier string and a description.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class SystemInterfaceBaseContract : BaseContract
    {
        public virtual System.Guid SystemInterfaceID { get; set; }
        public virtual System.Uri InterfaceURL { get; set; }
        public virtual string UniqueDeviceID { get; set; }
        public virtual string Description { get; set; }
    }
}
