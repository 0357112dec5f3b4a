/*
 * Holds a customer's profile as virtual properties over BaseContract: names, contact details,
 * sign-in fields, the owning company and an active flag.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class CustomerBaseContract : BaseContract
    {
        public virtual System.Guid CustomerID { get; set; }
        public virtual string GivenName { get; set; }
        public virtual string FamilyName { get; set; }
        public virtual string PreferredName { get; set; }
        public virtual string Gender { get; set; }
        /// <summary>
        /// Nullable, so the birth date may be unknown.
        /// </summary>
        public virtual System.Nullable<System.DateTime> BirthDate { get; set; }
        public virtual string IdentityID { get; set; }
        public virtual string Phone { get; set; }
        public virtual string Mobile { get; set; }
        public virtual string Email { get; set; }
        public virtual string Login { get; set; }
        public virtual string Password { get; set; }
        public virtual string Pin { get; set; }
        public virtual System.Guid CompanyID { get; set; }
        /// <summary>
        /// Nullable; a customer may have no notification configuration linked.
        /// </summary>
        public virtual System.Nullable<System.Guid> NotificationConfigID { get; set; }
        public virtual string Notes { get; set; }
        /// <summary>
        /// Defaults to false, so a new instance is inactive until set.
        /// </summary>
        public virtual bool IsActive { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
