/*
 * Describes a country as virtual properties over BaseContract, keyed by an int and linked to an
 * int currency key.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class CountryBaseContract : BaseContract
    {
        public virtual int CountryID { get; set; }
        public virtual string Name { get; set; }
        public virtual string Code { get; set; }
        public virtual string PhoneCode { get; set; }
        public virtual string AddressFormat { get; set; }
        public virtual string OfficialLanguageCode { get; set; }
        /// <summary>
        /// Coordinates are plain doubles that read 0 when unset.
        /// </summary>
        public virtual double Latitude { get; set; }
        public virtual double Longitude { get; set; }
        public virtual int CurrencyID { get; set; }
    }
}
