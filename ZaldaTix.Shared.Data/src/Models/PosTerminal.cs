/*
 * Describes a point-of-sale terminal: its client, serial number and location text, its default
 * receipt printer and menu, the last active user and time, and its assigned menus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.CompanyOrLocation)]
    public class PosTerminal : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid PosTerminalID { get; set; } = Guid.NewGuid();
        public string SerialNo { get; set; }
        [Required]
        public Guid ClientID { get; set; }
        public Client Client { get; set; }
        public string Location { get; set; }
        public Guid? DefaultReceiptPrinterID { get; set; }
        public Printer DefaultReceiptPrinter { get; set; }
        public Guid? LastActiveUserID { get; set; }
        public ApplicationUser LastActiveUser { get; set; }
        public DateTimeOffset? LastActive { get; set; }
        public Guid? DefaultMenuID { get; set; }
        /// <summary>
        /// PosTerminalMenu names its key TerminalID rather than PosTerminalID, so this attribute
        /// tells Entity Framework which dependent property holds the foreign key.
        /// </summary>
        [ForeignKey(nameof(PosTerminalMenu.TerminalID))]
        public virtual ICollection<PosTerminalMenu> PosTerminalMenus { get; set; }
    }
}
