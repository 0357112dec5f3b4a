/*
 * Reads countries from the database context and returns them as contract objects, either one
 * looked up by its key or a list that an optional request filters, sorts and pages.
 */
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

        public async Task<CountryContract> GetCountryAsync(int ID)
        {
            // FindAsync looks up by primary key and can return an entity the context already
            // tracks without querying again.
            return (await _dbContext.Countries.FindAsync(ID)).MapToContract<CountryContract>();
        }

        public async Task<IList<CountryContract>> GetCountriesAsync(DataRequest<Country> request)
        {
            // The request's filter, order and page apply when given; without one every country is returned.
            IQueryable<Country> countries = _dbContext.Countries;
            if (request?.Where != null) countries = countries.Where(request.Where);
            if (request?.OrderBy != null) countries = countries.OrderBy(request.OrderBy);
            // When both orderings are given, this later call becomes the sort that applies,
            // replacing the ascending one.
            if (request?.OrderByDesc != null) countries = countries.OrderByDescending(request.OrderByDesc);
            // Skip runs before Take, so Skip 20 with Take 10 yields the 21st to 30th countries of
            // the ordered set.
            if (request?.Skip != null) countries = countries.Skip(request.Skip.Value);
            if (request?.Take != null) countries = countries.Take(request.Take.Value);
            return await countries.SelectTo<CountryContract>().ToListAsync();
        }
    }
}
