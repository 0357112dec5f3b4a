/*
 * Describes a point-of-sale interface's configuration as flat, overridable properties: names,
 * journal numbers, device settings held as strings, feature switches and category bounds.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class PosSystemInterfaceBaseContract : BaseContract
    {
        public virtual string Name { get; set; }
        public virtual int JournalId { get; set; }
        public virtual int InvoiceJournalId { get; set; }
        public virtual string ElectronicScale { get; set; }
        public virtual string Keyboard { get; set; }
        public virtual bool RemotePrint { get; set; }
        /// <summary>
        /// TaxIncluded is typed as string rather than bool, and the type puts no limit on its text.
        /// </summary>
        public virtual string TaxIncluded { get; set; }
        /// <summary>
        /// The category bounds are Guids, so unset values read Guid.Empty rather than null.
        /// </summary>
        public virtual Guid StartCategoryId { get; set; }
        public virtual Guid EndCategoryId { get; set; }
        public virtual string Url { get; set; }
        public virtual bool Active { get; set; }
        public virtual string Uuid { get; set; }
        public virtual int BarCodeType { get; set; }
        public virtual bool CustomerFacingDisplay { get; set; }
        public virtual long DefaultTaxType { get; set; }
        public virtual string BarcodeScanner { get; set; }
        public virtual bool ReceiptReprints { get; set; }
        /// <summary>
        /// UniqueID, Uuid, UniqueDeviceID and SystemInterfaceID are separate members, and nothing
        /// here keeps them in step.
        /// </summary>
        public virtual string UniqueID { get; set; }
        public virtual Guid SystemInterfaceID { get; set; }
        public virtual Uri InterfaceURL { get; set; }
        public virtual string UniqueDeviceID { get; set; }
        public virtual string Description { get; set; }
    }

    public class PosSystemInterfaceContract : PosSystemInterfaceBaseContract
    {
    }
}
