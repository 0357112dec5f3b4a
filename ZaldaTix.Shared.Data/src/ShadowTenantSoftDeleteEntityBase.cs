namespace ZaldaTix.Shared.Data
{
    /// <summary>
    /// A tenant entity that EntityLookup leaves out of the generic tenant type list (Company, Location):
    /// their rows are copied on their own before the other tenant types.
    /// </summary>
    public abstract class ShadowTenantSoftDeleteEntityBase : TenantSoftDeleteEntityBase
    {
    }
}
