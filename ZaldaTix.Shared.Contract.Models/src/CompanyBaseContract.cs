/*
 * Holds a company's details as virtual properties over BaseContract: names, contact fields, an
 * image URL string and three bool flags.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class CompanyBaseContract : BaseContract
    {
        public virtual System.Guid CompanyID { get; set; }
        public virtual string Name { get; set; }
        public virtual string RegistrationId { get; set; }
        public virtual string Email { get; set; }
        public virtual string Phone { get; set; }
        public virtual string Mobile { get; set; }
        public virtual string Website { get; set; }
        public virtual bool IsActive { get; set; }
        /// <summary>
        /// Nullable, so a company can exist without a linked address record.
        /// </summary>
        public virtual System.Nullable<System.Guid> AddressID { get; set; }
        public virtual string ImageURL { get; set; }
        /// <summary>
        /// Both bools default to false until set.
        /// </summary>
        public virtual bool IsMultiLocations { get; set; }
        public virtual bool IsTaxInclusive { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
