namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Module action with its module's name and the action part of its code.
    /// </summary>
    public class ModuleActionContract : ModuleActionBaseContract
    {
        public string Action { get; set; }
        public string ModuleName { get; set; }
    }
}
