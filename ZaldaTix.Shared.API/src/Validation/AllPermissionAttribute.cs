namespace ZaldaTix.Shared.API.Validation
{
    /// <summary>
    /// The user needs every listed permission.
    /// </summary>
    public class AllPermissionAttribute : PermissionAttribute
    {
        public AllPermissionAttribute(params string[] permissionCodes) : base(true, permissionCodes)
        {
        }
    }
}
