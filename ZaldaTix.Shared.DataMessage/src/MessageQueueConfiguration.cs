namespace ZaldaTix.Shared.DataMessage
{
    /// <summary>
    /// Bound from the "MessageQueue" section.
    /// </summary>
    public class MessageQueueConfiguration
    {
        public bool Enable { get; set; }
    }
}
