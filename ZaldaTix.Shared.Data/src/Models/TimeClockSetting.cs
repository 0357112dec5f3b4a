/*
 * Time clock options for one location: whether to prompt at sign-in, whether meal breaks and other
 * breaks clock the user out, and an automatic clock-out after a number of minutes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class TimeClockSetting : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid TimeClockSettingId { get; set; } = Guid.NewGuid();
        public bool PromptAtSignIn { get; set; }
        public bool MealBreakClockOut { get; set; }
        public bool BreakClockOut { get; set; }
        public int AutoClockOutMinutes { get; set; }
    }
}
