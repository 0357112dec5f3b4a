using System;
using System.Collections.Generic;
namespace ZaldaTix.Shared.Contract.Models
{
    // this contains data that KDS monitor, or TestMonitor needs to display and react upon.
    public class KitchenOrder
    {
        /// <summary>
        /// Order number shown on the kitchen screen.
        /// </summary>
        public string OrderNo { get; set; }
        public List<KitchenOrderItem> Items { get; set; }

        #region For Deliveroo integration only
        
        // Deliveroo requires number -> please do not delete.
        public int FulfillmentTypeId { get; set; }
        
        #endregion
    }

    /// <summary>
    /// One dish on a kitchen order.
    /// </summary>
    public class KitchenOrderItem
    {
        public Guid ItemId { get; set; }
        public string Name { get; set; }
        public int Amount { get; set; }
        /// <summary>
        /// Modifiers and combo items are flattened into this text.
        /// </summary>
        public string Note { get; set; } // modifier | combo item.
    }

}
