/*
 * Holds the cloud API base address bound from the CloudApi configuration section.
 */
namespace ZaldaTix.Local.API
{
    public class CloudApiSetting
    {
        public string URL { get; set; }
    }
}
