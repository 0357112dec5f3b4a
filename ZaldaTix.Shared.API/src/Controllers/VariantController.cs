/*
 * Serves lookup and CRUD endpoints for variant groups under api/variant and passes each call to
 * IVariantService. The list, POS-group and option reads return the service task directly. Only the
 * single-group read awaits its task, so it can turn a null into NotFoundException. No action
 * carries permission attributes, so any signed-in caller can create, update or delete.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Controllers
{
    [Route("api/variant")]
    [EnableCors("default")]
    [Authorize]
    public class VariantController : ApiControllerBase
    {
        private IVariantService service;
        public VariantController(IVariantService service)
        {
            this.service = service;
        }

        [HttpGet]
        public Task<List<VariantGroupContract>> Get()
        {
            return service.GetMany();
        }

        [HttpGet("pos")]
        public Task<List<POSVariantGroup>> GetForPOS()
        {
            return service.GetPOSVariantGroups();
        }

        [HttpGet("option")]
        public Task<List<VariantOptionContract>> GetVariantOption()
        {
            return service.getVariantOptions();
        }

        /// <summary>
        /// The await is needed here so the null result can be checked; the other actions pass their
        /// task on without awaiting it.
        /// </summary>
        [HttpGet("{id}")]
        public async Task<VariantGroupContract> Get(Guid id)
        {
            var result = await service.GetById(id);
            if (result is null)
            {
                throw new NotFoundException("Not Found");
            }
            return result;
        }

        [HttpPost]
        public Task<VariantGroupContract> Create([FromBody] VariantGroupContract contract)
        {
            return service.Create(contract);
        }

        /// <summary>
        /// Both the route id and the body contract go to the service, which decides how the two
        /// relate.
        /// </summary>
        [HttpPut("{id}")]
        public Task<VariantGroupContract> Update(Guid id, [FromBody] VariantGroupContract contract)
        {
            return service.Update(id, contract);
        }

        [HttpDelete("{id}")]
        public Task Delete(Guid id)
        {
            return service.Delete(id);
        }

        [HttpPost("deletemany")]
        public Task DeleteMany([FromBody] Guid[] ids)
        {
            return service.DeleteMany(ids);
        }
    }
}
