using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    /// <summary>
    /// Globally scoped, so it has no tenant columns and every company shares the same rows.
    /// </summary>
    [DataScope(DataScope.Global)]
    public class ModuleAction : EntityBase
    {
        /// <summary>
        /// Integer key assigned by the sync process rather than the database, so new rows must set
        /// it explicitly; left at 0, a second insert collides.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)] // We are reassigning IDs when syncing from cloud
        public int ModuleActionID { get; set; }

        /// <summary>
        /// Date created
        /// </summary>
        public DateTime? CreateDate { get; set; }
        /// <summary>
        /// Forieng key to Module
        /// </summary>
        public int? ModuleID { get; set; }
        /// <summary>
        /// Module navigation
        /// </summary>
        public virtual Module Module { get; set; }
        /// <summary>
        /// Include in menu and signalR
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// Free-form presentation fields used when building the menu entry.
        /// </summary>
        public string Icon { get; set; }
        public string State { get; set; }
        /// <summary>
        /// Code is the only required text field.
        /// </summary>
        [Required]
        public string Code { get; set; }
        public string ShortDesc { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// true = can only access when connected with local sync-server...
        /// access this if this action requires to retrieve info from cloud server
        /// </summary>
        public bool IsOnlyCompany { get; set; }
        /// <summary>
        /// Role permission navigation property
        /// </summary>
        public virtual ICollection<RolePermission> RolePermissions { get; set; }
        /// <summary>
        /// User permission navigation property
        /// </summary>
        public virtual ICollection<UserPermission> UserPermissions { get; set; }
    }
}
