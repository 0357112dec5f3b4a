using System;
using System.Collections.Generic;

namespace ZaldaTix.Shared.Contract.Models
{
    // this is what it sends to client to display a table.
    public class MonitorStatus
    {
        /// <summary>
        /// Identifies the monitor the table row describes.
        /// </summary>
        public Guid Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Count of connected clients; Sessions lists them by ID.
        /// </summary>
        public int ActiveClientNumber { get; set; }
        public List<string> Sessions { get; set; }
    }

}
