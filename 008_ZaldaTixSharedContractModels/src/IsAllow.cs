namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Inherit is zero, so an unset value means inherit.
    /// </summary>
    public enum IsAllow
    {
        Inherit,
        Allow,
        Deny
    }
}
