namespace ZaldaTix.Shared.Data.Models.Enums
{
    /// <summary>
    /// Single days are spelled like System.DayOfWeek (matched by name); EveryDays is another name for Everyday.
    /// </summary>
    public enum UnsellableDayOfWeek
    {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Everyday,
        Weekday,
        Weekend,
        EveryDays = Everyday
    }
}
