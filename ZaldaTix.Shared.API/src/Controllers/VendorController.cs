/*
 * Provides vendor endpoints under api/vendor and builds DataRequest<Vendor> queries for
 * IVendorService. Search and search count share one search expression, so both agree on which
 * vendors match. Writes validate ModelState first and throw ModelInvalidException when it fails.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.API.Validation;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Controllers
{
    [Authorize]
    [Route("api/vendor")]
    [EnableCors("default")]
    public class VendorController : Controller
    {
        private readonly IVendorService _vendorService;

        public VendorController(IVendorService vendorService)
        {
            _vendorService = vendorService;
        }

        // GET: api/vendor
        [HttpGet]
        public async Task<IEnumerable<VendorContract>> Get()
        {
            // The unfiltered list is always ordered by Name.
            return await _vendorService.GetVendorsAsync(new DataRequest<Vendor>() { OrderBy = c => c.Name });
        }

        // GET: api/vendor/{id}
        [AllowAnonymous]
        [HttpGet("{id}")]
        public async Task<VendorContract> Get(Guid id)
        {
            // AllowAnonymous on this action lifts the class-level Authorize, so reading a single
            // vendor needs no sign-in; a null from the service becomes NotFoundException.
            var vendorContract = await _vendorService.GetVendor(id);
            if (vendorContract is not null)
            {
                return vendorContract;
            }
            throw new NotFoundException("Not Found");
        }

        /// <summary>
        /// Each field is lowercased inside the expression and callers lowercase the term, which
        /// makes the match case-insensitive across email, name, phone and note. An empty term
        /// satisfies Contains for any non-null field, so it matches every such vendor.
        /// </summary>
        private Expression<Func<Vendor, bool>> BuildSearchCondition(string searchTerm)
        {
            return c => c.Email.ToLower().Contains(searchTerm) ||
                    c.Name.ToLower().Contains(searchTerm) ||
                    c.Phone.ToLower().Contains(searchTerm) ||
                    c.Note.ToLower().Contains(searchTerm);
        }

        // GET: api/vendor/search
        [HttpGet("search")]
        public async Task<IEnumerable<VendorContract>> Search(SearchRequest searchRequest)
        {
            // A missing SearchTerm becomes the empty string before the expression captures it, so
            // a request with no term matches every vendor that has a non-null field.
            string searchTerm = searchRequest.SearchTerm?.ToLower() ?? string.Empty;
            DataRequest<Vendor> dataRequest = searchRequest.ToDataRequest(BuildSearchCondition(searchTerm));
            return await _vendorService.GetVendorsAsync(dataRequest);
        }

        // GET: api/vendor/searchcount
        [HttpGet("searchcount")]
        public async Task<int> SearchCount(string searchTerm)
        {
            searchTerm = searchTerm?.ToLower() ?? string.Empty;
            // Only the Where clause is set here, so the count leaves out anything else that
            // ToDataRequest adds in Search and counts all matches.
            return await _vendorService.GetVendorsCountAsync(new DataRequest<Vendor>() { Where = BuildSearchCondition(searchTerm), });
        }

        // POST: api/vendor
        [HttpPost]
        public async Task Post([FromBody] VendorContract vendorModel)
        {
            if (!ModelState.IsValid)
            {
                throw new ModelInvalidException("Malformed data");
            }

            await _vendorService.CreateVendorAsync(vendorModel);
        }

        // PUT: api/vendor/{id}
        [HttpPut("{id}")]
        public async Task Put(Guid id, [FromBody] VendorContract vendorModel)
        {
            if (!ModelState.IsValid)
            {
                throw new ModelInvalidException("Malformed data");
            }

            // The route id overwrites any VendorID in the body, so the URL decides which vendor is
            // updated.
            vendorModel.VendorID = id;
            await _vendorService.UpdateVendorAsync(vendorModel);
        }

        // DELETE: api/vendor/8cedd697-d7c4-497f-98cc-73eaf0acaa72
        [HttpDelete("{id}")]
        public async Task Delete(Guid id)
        {
            await _vendorService.DeleteVendorAsync(id);
        }

        [HttpPost("deletemany")]
        public async Task DeleteMany([FromBody] Guid[] ids)
        {
            await _vendorService.DeleteMany(ids);
        }
    }
}
