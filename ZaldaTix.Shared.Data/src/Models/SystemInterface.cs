/*
 * Defines a record for an external system interface: its type, URL, a unique device ID, status and
 * description, with no tenant or soft-delete base.
 */
using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class SystemInterface
    {
        #region Properties
        /// <summary>
        /// Unlike the other entities, this key has no initializer and the database does not
        /// generate it, so code must assign the ID before saving.
        /// </summary>
        [Required]
        [Key]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)]
        public Guid SystemInterfaceID { get; set; }
        public SystemInterfaceType SystemInterfaceType { get; set; }
        public Uri InterfaceURL { get; set; }
        public string UniqueDeviceID { get; set; }
        public Status Status { get; set; }
        public string Description { get; set; }
        #endregion
    }
}
