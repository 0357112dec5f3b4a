/*
 * Declares country reads. Unlike most services here, countries are keyed by int, and list results
 * are filtered through a DataRequest<Country>.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface ICountryService
    {
        Task<CountryContract> GetCountryAsync(int ID);
        Task<IList<CountryContract>> GetCountriesAsync(DataRequest<Country> request);
    }
}
