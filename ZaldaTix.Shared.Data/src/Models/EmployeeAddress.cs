/*
 * Holds an address for one Employee. It has a required EmployeeID key back to the employee and an
 * AddressID for the address, and Employee.Address navigates to this type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class EmployeeAddress : TenantSoftDeleteEntityBase 
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid EmployeeAddressID { get; set; } = Guid.NewGuid();

        [Required]
        [ForeignKey("Employee")]
        public Guid EmployeeID { get; set; }
        public Employee Employee { get; set; }
        public Guid AddressID { get; set; }
        public Address Address  { get; set; }
    }
}
