/*
 * Links a country to an order channel, using int keys for the link and both ends.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class CountryOrderChannelBaseContract : BaseContract
    {
        public virtual int CountryOrderChannelID { get; set; }
        public virtual int OrderChannelID { get; set; }
        public virtual int CountryID { get; set; }
    }
}
