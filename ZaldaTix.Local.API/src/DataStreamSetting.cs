/*
 * Holds a data stream URL bound from the DataStream configuration section.
 */
namespace ZaldaTix.Local.API
{
    public class DataStreamSetting
    {
        public string Url { get; set; }
    }
}
