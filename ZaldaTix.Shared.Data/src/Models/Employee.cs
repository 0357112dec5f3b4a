/*
 * Maps a staff member of a company: names, contact and login fields, the linked ApplicationUser, a
 * primary location, a department ID and a manager. Employees form a tree through Manager and
 * Subordinates. EmployeeAddress carries the employee's address and holds a key back to this row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class Employee : TenantSoftDeleteEntityBase  
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid EmployeeID { get; set; } = Guid.NewGuid();
        [Required]
        [MaxLength(50)]
        public string GivenName { get; set; }       
        [Required]
        [MaxLength(50)]
        public string FamilyName { get; set; }
        [MaxLength(30)]
        public string PreferredName { get; set; }       
        public EmployeeAddress Address { get; set; }
        public Guid ApplicationUserID { get; set; }  
        public ApplicationUser ApplicationUser { get; set; }             
        [MaxLength(1)]
        public string Gender { get; set; }
        public DateTime? BirthDate { get; set; }
        public string IdentityID { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string WorkEmail { get; set; }
        public string PersonalEmail { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string Pin { get; set; }
        /// <summary>
        /// The attribute ties PrimaryLocation to the Location navigation, so this column holds that
        /// navigation's key even though its name lacks the usual ID suffix.
        /// </summary>
        [ForeignKey("Location")]
        public Guid PrimaryLocation { get; set; }
        public Company Location { get; set; }
        /// <summary>
        /// A plain Guid with no navigation in this model, so nothing here links it to a department
        /// row.
        /// </summary>
        public Guid DepartmentID { get; set; }
        [ForeignKey("Employee")]
        public Guid ManagerID { get; set; }
        public Employee Manager { get; set; }
        public string Notes { get; set; }
        public bool IsActive { get; set; }
        public virtual ICollection<Employee> Subordinates { get; set; }
    }
}
