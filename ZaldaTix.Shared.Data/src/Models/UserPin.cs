/*
 * Associates a PIN string with one application user through the required ApplicationUserId and its
 * navigation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class UserPin : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid UserPinID { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Held as a string, so a PIN with leading zeros such as 0042 is kept as entered.
        /// </summary>
        public string Pin { get; set; }
        [Required]
        public Guid ApplicationUserId { get; set; }
        public ApplicationUser ApplicationUser { get; set; }
    }
}
