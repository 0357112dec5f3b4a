/*
 * Names an outside delivery provider in up to 60 required characters. It has an optional image URL
 * and a key set when the object is built.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class ExternalDeliveryProvider : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ExternalDeliveryProviderID { get; set; } = Guid.NewGuid();

        [Required]
        [MaxLength(60)]
        public string Name { get; set; }

        public string ImageUrl { get; set; }
    }  
}
