/*
 * A join row that assigns a menu to a POS terminal; PosTerminal.PosTerminalMenus binds to
 * TerminalID by attribute.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class PosTerminalMenu : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid PosTerminalMenuID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid TerminalID { get; set; }
        [Required]
        public Guid MenuID { get; set; }
    }
}
