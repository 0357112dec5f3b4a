/*
 * Enumerates Customer, Employee, Vendor and Location as the values 0 through 3.
 */
namespace ZaldaTix.Shared.Data.Models.Enums
{
    public enum AddressEntityType
    {
        Customer,
        Employee,
        Vendor,
        Location
    }
}
