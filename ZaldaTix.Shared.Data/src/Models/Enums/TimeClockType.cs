namespace ZaldaTix.Shared.Data.Models.Enums
{
    /// <summary>
    /// SignIn and SignOut are other names for ClockIn and ClockOut.
    /// </summary>
    public enum TimeClockType
    {
        ClockIn,
        ClockOut,
        BreakStart,
        BreakEnd,
        MealBreakStart,
        MealBreakEnd,
        SignIn = ClockIn,
        SignOut = ClockOut
    }
}
