/*
 * A global lookup of order channels, each with a name, an OrderChannelType, an online flag and a
 * short code.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Global)]
    public class OrderChannel : EntityBase
    {
        /// <summary>
        /// An int key set by the caller; the database does not generate it.
        /// </summary>
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int OrderChannelID { get; set; }
        public string Name { get; set; }
        public OrderChannelType Type { get; set; }
        public bool IsOnlineChannel { get; set; }
        public string Code { get; set; }
    }
}
