/*
 * Holds one address as virtual properties over BaseContract, covering street lines, region, postal
 * code, country and map coordinates.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class AddressBaseContract : BaseContract
    {
        public virtual System.Guid AddressID { get; set; }
        public virtual string AddressLabelName { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual string AddressLine1 { get; set; }
        public virtual string AddressLine2 { get; set; }
        public virtual string SubDistrict { get; set; }
        public virtual string City { get; set; }
        public virtual string Province { get; set; }
        public virtual string PostalCode { get; set; }
        /// <summary>
        /// Country is an int key, matching the int CountryID of the country contract.
        /// </summary>
        public virtual int CountryID { get; set; }
        /// <summary>
        /// Plain doubles default to 0 when not set, so an unset location cannot be told apart from
        /// 0,0.
        /// </summary>
        public virtual double Latitude { get; set; }
        public virtual double Longitude { get; set; }
        public virtual string TimeZoneID { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
