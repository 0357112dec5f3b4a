/*
 * Holds up to three notification types in ranked order, primary, secondary and tertiary, each an
 * optional ID paired with its NotificationType navigation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class NotificationConfig : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid NotificationConfigID { get; set; } = Guid.NewGuid();
        /// <summary>
        /// All three IDs are nullable, so any slot can be left empty independently of the others.
        /// </summary>
        public Guid? PrimaryNotificationTypeID { get; set; }
        public NotificationType PrimaryNotificationType { get; set; }
        public Guid? SecondaryNotificationTypeID { get; set; }
        public NotificationType SecondaryNotificationType { get; set; }
        public Guid? TertiaryNotificationTypeID { get; set; }
        public NotificationType TertiaryNotificationType { get; set; }
    }
}
