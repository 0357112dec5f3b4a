/*
 * Defines two EF entities: notifications, each holding a body, a timestamp and a start and stop
 * window and linked to one NotificationType, and the types themselves, which also collect the
 * notification configs that point at them in three separate roles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class Notification : EntityBase
    {
        /// <summary>
        /// A fresh Guid is assigned in code when an instance is created, because the database does
        /// not generate this key.
        /// </summary>
        [Required, Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)] // We are reassigning NotificationID when syncing from cloud
        public Guid NotificationID { get; set; } = Guid.NewGuid();
        public string NotificationBody { get; set; }
        public DateTimeOffset NotificationTimeStamp { get; set; }
        public DateTimeOffset NotificationStart { get; set; }
        public DateTimeOffset NotificationStop { get; set; }

        public NotificationType NotificationType { get; set; }
    }

    public class NotificationType : EntityBase
    {
        [Required, Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)] // We are reassigning NotificationTypeID when syncing from cloud
        public Guid NotificationTypeID { get; set; } = Guid.NewGuid();
        public string Description { get; set; }
        public virtual ICollection<Notification> Notifications { get; set; }
        /// <summary>
        /// NotificationConfig holds three separate references to NotificationType, so each
        /// collection names its matching navigation; without InverseProperty, EF could not tell
        /// which foreign key belongs to which collection.
        /// </summary>
        [InverseProperty(nameof(NotificationConfig.PrimaryNotificationType))]
        public virtual ICollection<NotificationConfig> PrimaryNotificationConfig { get; set; }
        [InverseProperty(nameof(NotificationConfig.SecondaryNotificationType))]
        public virtual ICollection<NotificationConfig> SecondaryNotificationConfig { get; set; }
        [InverseProperty(nameof(NotificationConfig.TertiaryNotificationType))]
        public virtual ICollection<NotificationConfig> TertiaryNotificationConfig { get; set; }
    }
}
