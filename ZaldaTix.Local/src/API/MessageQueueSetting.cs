/*
 * Carries a nullable enable flag, so an unset value stays distinguishable from an explicit false.
 */
namespace ZaldaTix.Local.API
{
    public class MessageQueueSetting
    {
        public bool? Enable { get; set; }
    }
}
