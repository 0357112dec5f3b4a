using System.Collections.Generic;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Menu with its items.
    /// </summary>
    public class MenuContract : MenuBaseContract
    {
        public List<MenuItemContract> MenuItems { get; set; }
    }
}
