/*
 * Company-scoped, tenant-owned, soft-deletable reason with a name and a percentage. Its Guid key
 * is made in code when the object is built, because the database does not generate it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class VoidCompReason : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid VoidCompReasonID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public double Percentage { get; set; }
    }
}
