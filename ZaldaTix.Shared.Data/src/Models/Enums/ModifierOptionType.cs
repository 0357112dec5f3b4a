namespace ZaldaTix.Shared.Data.Models.Enums
{
    /// <summary>
    /// Seeding stores DEDUCT options as 1.
    /// </summary>
    public enum ModifierOptionType
    {
        Additive = 0,
        Subtractive = 1
    }
}
