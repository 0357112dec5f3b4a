/*
 * A unit of measure within a unit class, with a symbol, a description, an optional reference unit,
 * a base-unit flag and two conversion numbers.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Global)]
    public class UOM : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int UOMID { get; set; }
        public string Symbol { get; set; }
        public string Description { get; set; }
        public int UOMClassID { get; set; }
        public UOMClass UOMClass { get; set; }
        /// <summary>
        /// This field has no navigation property, so the referenced unit is looked up by its ID.
        /// </summary>
        public int? ReferenceUOMID { get; set; }
        public bool IsBaseUOM { get; set; }
        public double Conversion { get; set; }
        public double Factor { get; set; }
    }
}
