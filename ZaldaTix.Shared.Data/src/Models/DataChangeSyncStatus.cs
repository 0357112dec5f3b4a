/*
 * Records one saved change to an entity for syncing: the entity type and keys, the action, which
 * properties changed, when, who made it, whether it came from outside and whether it has been
 * synced.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class DataChangeSyncStatus : TenantEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid DataChangeID { get; set; } = Guid.NewGuid();

        public Guid SaveChangeID { get; set; }

        public DateTime SavedAt { get; set; }

        /// <summary>
        /// An array, so one record can carry several keys of the changed entity. ModifiedProperties
        /// below likewise lists any number of property names.
        /// </summary>
        public Guid[] EntityKeys { get; set; }
        public string EntityName { get; set; }
        public DataChangeAction Action { get; set; }
        public string[] ModifiedProperties { get; set; }
        public bool FromExternal { get; set; }
        public bool IsSyncd { get; set; }
        public ChangedBy ChangedBy { get; set; } 
        public Guid? ChangeMadeByLocationTenantIdentifierID { get; set; }
    }  
}
