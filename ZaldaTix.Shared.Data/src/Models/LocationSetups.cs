/*
 * Location-scoped setup record for the LocationID it names. It holds a Code with an expiry time,
 * an online flag, and completion state.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class LocationSetups : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LocationSetupID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid LocationID { get; set; }
        public string Code { get; set; }
        public bool IsOnline { get; set; }
        public DateTimeOffset CodeExpireAt { get; set; }
        public bool SetupComplete { get; set; }
        /// <summary>
        /// Nullable, unlike CodeExpireAt, so it can be left unset.
        /// </summary>
        public DateTimeOffset? SetupCompleteAt { get; set; }
    }
}
