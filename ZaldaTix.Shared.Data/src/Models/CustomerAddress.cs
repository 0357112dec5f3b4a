/*
 * Links one Customer to one Address as a row of its own with a key set on construction. This lets
 * a customer hold several addresses through Customer.CustomerAddresses.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class CustomerAddress : TenantSoftDeleteEntityBase
    {

        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid CustomerAddressID { get; set; } = Guid.NewGuid();

        [Required]
        [ForeignKey("Customer")]
        public Guid CustomerID { get; set; }
        public Customer Customer { get; set; }

        /// <summary>
        /// A plain Guid, so an address key that is never set stays Guid.Empty rather than null.
        /// </summary>
        public Guid AddressID { get; set; }
        public Address Address  { get; set; }
    }
}
