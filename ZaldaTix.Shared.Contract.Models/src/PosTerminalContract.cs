/*
 * POS terminal view adding menu names, the client name, the default menu name and the last active
 * user's user name.
 */
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    public class PosTerminalContract : PosTerminalBaseContract
    {
        public string[] TerminalMenus { get; set; }
        public string ClientName { get; set; }
        public string DefaultMenuName { get; set; }
        public string LastActiveUserUserName { get; set; }
    }
}
