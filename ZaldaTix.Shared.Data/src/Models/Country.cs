/*
 * Global-scope reference entity for a country, linked to one Currency.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Global)]
    public class Country : EntityBase
    {
        /// <summary>
        /// The int key has no initializer and is not database-generated, so every new row must set
        /// CountryID explicitly.
        /// </summary>
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int CountryID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string PhoneCode { get; set; }
        public string AddressFormat { get; set; }
        public string OfficialLanguageCode { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>
        /// Non-nullable, so every country must reference an existing Currency row.
        /// </summary>
        public int CurrencyID { get; set; }
        public Currency Currency { get; set; }
    }
}
