/*
 * Pairs an enable flag with a URL string so callers can read both together.
 */
namespace ZaldaTix.Local.Common
{
    public class OverrideDownloadDBUrlSetting
    {
        public bool Enable { get; set; }
        public string Url { get; set; }
    }
}
