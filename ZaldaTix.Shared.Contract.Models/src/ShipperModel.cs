/*
 * Shipper with an integer ID, a name and a phone number.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public class ShipperModel
    {
        public int ShipperID { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
    }
}
