namespace ZaldaTix.Shared.API.Validation
{
    /// <summary>
    /// The user needs at least one of the listed permissions.
    /// </summary>
    public class EitherPermissionAttribute : PermissionAttribute
    {
        public EitherPermissionAttribute(params string[] permissionCodes) : base(false, permissionCodes)
        {
        }
    }
}
