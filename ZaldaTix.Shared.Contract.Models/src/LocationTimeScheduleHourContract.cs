namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Concrete opening-hour shape with no members of its own.
    /// </summary>
    public class LocationTimeScheduleHourContract : LocationTimeScheduleHourBaseContract
    {
    }
}
