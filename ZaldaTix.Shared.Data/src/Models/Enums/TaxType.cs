namespace ZaldaTix.Shared.Data.Models.Enums
{
    /// <summary>
    /// Generic and Cumulative are other names for Single and Combined.
    /// </summary>
    public enum TaxType
    {
        Single,
        Combined,
        Generic = Single,
        Cumulative = Combined
    }
}
