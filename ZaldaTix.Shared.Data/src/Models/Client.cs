/*
 * Entity scoped to CompanyOrLocation. Its Guid key is assigned in code when the object is
 * constructed, and the database is told not to generate it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.CompanyOrLocation)]
    public class Client : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ClientID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string TokenKey { get; set; }
        public DateTimeOffset RegisteredOn { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Stored as the ClientType integer, so VD and KitchenMonitor read back as the same value.
        /// </summary>
        public ClientType Type { get; set; }
    }
}
