namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Inherit is zero, so an unset value means inherit. Unset, True and False are the same three
    /// values under the names the user service uses.
    /// </summary>
    public enum IsAllow
    {
        Inherit,
        Allow,
        Deny,
        Unset = Inherit,
        True = Allow,
        False = Deny
    }
}
