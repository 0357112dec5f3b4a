using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public class CountryService : ICountryService
    {
        private readonly DefaultDbContext _dbContext;

        public CountryService(DefaultDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public async Task<CountryContract> GetCountryAsync(Guid ID)
        {
            // Country's key is an int (CountryID), so EF rejects this Guid with an ArgumentException.
            return (await _dbContext.Countries.FindAsync(ID)).MapToContract<CountryContract>();
        }

        public async Task<IList<CountryContract>> GetCountriesAsync(DataRequest<Country> request)
        {
            // The request argument is ignored; every country is returned unfiltered and unpaged.
            return await _dbContext.Countries.SelectTo<CountryContract>().ToListAsync();
        }
    }
}
