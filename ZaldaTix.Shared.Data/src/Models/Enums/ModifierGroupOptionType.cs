namespace ZaldaTix.Shared.Data.Models.Enums
{
    /// <summary>
    /// Seeding stores ITEM groups as 1; Option and Item are other names for Custom and UseItemAsOption.
    /// </summary>
    public enum ModifierGroupOptionType
    {
        Custom = 0,
        UseItemAsOption = 1,
        Option = Custom,
        Item = UseItemAsOption
    }
}
