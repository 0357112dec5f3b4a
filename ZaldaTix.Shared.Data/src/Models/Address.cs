/*
 * Defines a company-scoped postal address with a Guid key created in code, a label, address and
 * entity type enums, length-limited text parts, a required postal code and country, coordinates
 * and a time zone identifier. Three single-reference navigations link it to the customer, employee
 * or vendor record that uses it.
 */
using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class Address : TenantSoftDeleteEntityBase
    {
        #region Properties
        [Key]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)]
        [Required]
        public Guid AddressID { get; set; } = Guid.NewGuid();

        [MaxLength(50)]
        public string AddressLabelName { get; set; }

        public AddressType AddressType { get; set; }

        public bool IsActive { get; set; }

        public AddressEntityType AddressEntityType { get; set; }

        [MaxLength(3000)]
        [Required]
        public string AddressLine1 { get; set; }

        [MaxLength(250)]
        public string AddressLine2 { get; set; }

        [MaxLength(250)]
        public string SubDistrict { get; set; }

        [MaxLength(250)]
        public string City { get; set; }

        [MaxLength(250)]
        public string Province { get; set; }

        [Required]
        [MaxLength(15)]
        public string PostalCode { get; set; }

        /// <summary>
        /// ForeignKey ties this int to the Country navigation below; it is required, so every
        /// address needs a country.
        /// </summary>
        [ForeignKey("Country")]
        [Required]
        public int CountryID { get; set; }

        public Country Country { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        [MaxLength(100)]
        public string TimeZoneID { get; set; }

        #endregion

        #region Association

        public CustomerAddress CustomerAddresses { get; set; }

        public EmployeeAddress EmployeeAddresses { get; set; }

        public VendorAddress VendorAddresses { get; set; }

        #endregion
    }
}
