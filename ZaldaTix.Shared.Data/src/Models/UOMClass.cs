/*
 * A global grouping that UOM rows join through UOMClassID, keyed by an int the caller assigns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Global)]
    public class UOMClass : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int UOMClassID { get; set; }
        public string Name { get; set; }
    }
}
