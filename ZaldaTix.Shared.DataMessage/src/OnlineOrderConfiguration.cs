using System;

namespace ZaldaTix.Shared.DataMessage
{
    public class OnlineOrderConfiguration : MessageQueueConfiguration
    {
        /// <summary>
        /// The channel on which the online orders of one location arrive.
        /// </summary>
        public string MakeLocalAPIDataMessageChannelName(Guid locationTenantID)
        {
            return $"local-api.{locationTenantID}.online-order";
        }
    }
}
