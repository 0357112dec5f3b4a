/*
 * Carries one settable Key string and nothing else.
 */
namespace ZaldaTix.Shared.API
{
    public class ServerPermissionFilterConfig
    {
        public string Key { get; set; }
    }


}
