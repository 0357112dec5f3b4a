/*
 * Holds an employee's profile as virtual properties over BaseContract: names, contact and sign-in
 * fields, and links to an application user, primary location, department and manager.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class EmployeeBaseContract : BaseContract
    {
        public virtual System.Guid EmployeeID { get; set; }
        public virtual string GivenName { get; set; }
        public virtual string FamilyName { get; set; }
        public virtual string PreferredName { get; set; }
        public virtual System.Guid ApplicationUserID { get; set; }
        public virtual string Gender { get; set; }
        /// <summary>
        /// Nullable, so the birth date may be left unknown.
        /// </summary>
        public virtual System.Nullable<System.DateTime> BirthDate { get; set; }
        public virtual string IdentityID { get; set; }
        public virtual string Phone { get; set; }
        public virtual string Mobile { get; set; }
        public virtual string WorkEmail { get; set; }
        public virtual string PersonalEmail { get; set; }
        public virtual string Login { get; set; }
        public virtual string Password { get; set; }
        public virtual string Pin { get; set; }
        /// <summary>
        /// These three links are non-nullable Guids and cannot be null.
        /// </summary>
        public virtual System.Guid PrimaryLocation { get; set; }
        public virtual System.Guid DepartmentID { get; set; }
        public virtual System.Guid ManagerID { get; set; }
        public virtual string Notes { get; set; }
        /// <summary>
        /// Defaults to false, so a new instance is inactive until set.
        /// </summary>
        public virtual bool IsActive { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
