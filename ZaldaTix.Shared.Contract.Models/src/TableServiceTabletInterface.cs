/*
 * Describes a table-service tablet interface's configuration as flat properties, close to the
 * point-of-sale interface shape but with int category bounds, a price list and group fields.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class TableServiceTabletInterfaceBaseContract : BaseContract
    {       
        public virtual string Name { get; set; }
        /// <summary>
        /// DefaultFullfillmentTypeId is an int code and reads 0 when no value is set.
        /// </summary>
        public virtual int DefaultFullfillmentTypeId { get; set; }
        public virtual int JournalId { get; set; }
        public virtual int InvoiceJournalId { get; set; }
        public virtual string ElectronicScale { get; set; }
        public virtual string Keyboard { get; set; }
        public virtual bool RemotePrint { get; set; }
        public virtual string TaxIncluded { get; set; }      
        /// <summary>
        /// GroupId and Group are both ints and separate members.
        /// </summary>
        public virtual int GroupId { get; set; }
        public virtual int Group { get; set; }
        /// <summary>
        /// Category bounds appear twice, as int ids and as strings, and nothing here keeps the two
        /// pairs in step.
        /// </summary>
        public virtual int StartCategoryId { get; set; }
        public virtual int EndCategoryId { get; set; }
        public virtual string Url { get; set; }
        public virtual bool Active { get; set; }
        public virtual string Uuid { get; set; }
        public virtual int PricelistId { get; set; }
        public virtual int BarCodeType { get; set; }
        public virtual bool CustomerFacingDisplay { get; set; }
        public virtual long DefaultTaxType { get; set; }
        public virtual string BarcodeScanner { get; set; }
        public virtual string StartCategory { get; set; }
        public virtual string EndCategory { get; set; }
        public virtual bool ReceiptReprints { get; set; }
        public virtual string UniqueID { get; set; }
        public virtual Guid SystemInterfaceID { get; set; }
        /// <summary>
        /// InterfaceURL holds a Uri object while Url holds raw text, and the type relates neither
        /// to the other.
        /// </summary>
        public virtual Uri InterfaceURL { get; set; }
        public virtual string UniqueDeviceID { get; set; }
        public virtual string Description { get; set; }
    }

    public class TableServiceTabletInterfaceContract : TableServiceTabletInterfaceBaseContract
    {
    }
}
