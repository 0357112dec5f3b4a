using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class Location : ShadowTenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LocationID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        [Required]
        public Guid CompanyID { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public Guid? AddressID { get; set; }
        public Address Address { get; set; }
        public bool Active { get; set; }
        public string ImageUrl { get; set; }
        public string OnlineOrderUrl { get; set; }
        public bool IsTemporarilyDisableOnlineOrder { get; set; }
        public bool IsEnableCurbsidePickup { get; set; }
        public bool IsMakeCurbsidePickupMandatory { get; set; }
        public int? DeliveryRadiusUOMID { get; set; }
        public double DeliveryRadius { get; set; }
        public double DeliveryFee { get; set; }
        public double MinDeliveryOrder { get; set; }
        public string Code { get; set; }
        public bool IsUseCompanyContactInfo { get; set; }
        public string Website { get; set; }
        public string EncryptionKey { get; set; }
        public string EncryptionIV { get; set; }

        /// <summary>
        /// Not mapped: TenantIdentifier.Location (FK LocationID) is the link between the two, and a
        /// second FK from Location back to TenantIdentifier would make inserting both in one save a
        /// circular dependency (DataTransferService adds locations and tenant identifiers together).
        /// </summary>
        [NotMapped]
        public new TenantIdentifier TenantIdentifier { get; set; }
    }
}
