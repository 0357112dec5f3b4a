/*
 * Holds only a country code contract for a province.
 */
using AutoMapper;
using Newtonsoft.Json;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    public class ProvinceContract
    {
        public CountryCodeContract CountryCode { get; set; }
    }
}
