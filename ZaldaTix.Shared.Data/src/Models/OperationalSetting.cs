/*
 * Holds per-location settings for one tenant: login timeout, PIN length, language, an optional
 * currency, and a set of on/off feature toggles.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class OperationalSetting : TenantEntityBase
    {
        [Required, Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)] // We are reassigning IDs when syncing from cloud
        public Guid OperationalSettingId { get; set; } = Guid.NewGuid();
        /// <summary>
        /// The value is in minutes and no range is checked here, so zero or negative values pass
        /// the model.
        /// </summary>
        public int LoginTimeOutInMinutes { get; set; }
        /// <summary>
        /// Six digits unless set otherwise, the length of the seeded PINs.
        /// </summary>
        public int PinLength { get; set; } = 6;
        public string Language { get; set; }
        /// <summary>
        /// This key is nullable, so a settings row can exist with no currency chosen; Currency is
        /// its navigation.
        /// </summary>
        public int? CurrencyID { get; set; }
        public Currency Currency { get; set; }
        // Feature Toggles
        public bool TimeClock { get; set; }
        public bool TableLayout { get; set; }
        public bool TableSales { get; set; }
        public bool QuickSales { get; set; }
        public bool OnlineSales { get; set; }
        public bool OrderQues { get; set; }
        public bool KitchenMonitor { get; set; }
        public bool CRM { get; set; }
        public bool Reports { get; set; }
        /// <summary>
        /// There is one general service charge flag plus separate flags for quick sales and table
        /// sales.
        /// </summary>
        public bool GeneralServiceCharge { get; set; }
        public bool QuickSalesServiceCharge { get; set; }
        public bool TableSalesServiceCharge { get; set; }
    }
}
