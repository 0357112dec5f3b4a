namespace ZaldaTix.Shared.Data
{
    /// <summary>
    /// Which tenant level an entity's rows belong to; EntityLookup selects entity types by it.
    /// </summary>
    public enum DataScope
    {
        Global,
        Company,
        Location,
        CompanyOrLocation
    }
}
