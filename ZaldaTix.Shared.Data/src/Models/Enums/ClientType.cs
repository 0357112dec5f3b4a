/*
 * VD is an alias for KitchenMonitor, so both are 0; POSTerminal is 1.
 */
namespace ZaldaTix.Shared.Data.Models.Enums
{
    public enum ClientType
    {
        KitchenMonitor,
        POSTerminal,
        VD = KitchenMonitor
    }
}
