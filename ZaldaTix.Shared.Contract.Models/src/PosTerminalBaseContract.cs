/*
 * Describes a point-of-sale terminal: serial number, client, location, optional default printer
 * and menu, and last activity.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class PosTerminalBaseContract : BaseContract
    {
        public virtual Guid PosTerminalID { get; set; }
        public virtual string SerialNo { get; set; }
        public virtual Guid? DefaultReceiptPrinterID { get; set; }
        public virtual Guid ClientID { get; set; }
        public virtual Guid? DefaultMenuID { get; set; }
        public virtual string Location { get; set; }
        /// <summary>
        /// Both last-activity fields are nullable, so a terminal can exist before either is set.
        /// </summary>
        public virtual DateTimeOffset? LastActive { get; set; }
        public virtual Guid? LastActiveUserID { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
