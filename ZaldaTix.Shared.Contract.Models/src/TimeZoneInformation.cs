/*
 * Maps an int key to a Windows time zone id string and a display name; the concrete subclass adds
 * nothing.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class TimeZoneInformationBaseContract : BaseContract
    {
        public virtual int TimeZoneInformationID { get; set; }
        public virtual string WindowsTimeZoneID { get; set; }
        public virtual string DisplayName { get; set; }
    }

    public class TimeZoneInformationContract : TimeZoneInformationBaseContract
    {
    }
}
