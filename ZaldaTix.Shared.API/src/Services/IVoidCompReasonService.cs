/*
 * Declares reading one or all void/comp reasons, creating or updating one, and deleting several by
 * id.
 */
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IVoidCompReasonService
    {
        Task<VoidCompReasonContract> GetVoidReason(Guid id);
        Task<List< VoidCompReasonContract >> GetVoidReasons();
        /// <summary>
        /// Update and create both return the resulting contract, while deletion takes a
        /// List&lt;Guid&gt; rather than an array.
        /// </summary>
        Task<VoidCompReasonContract> UpdateVoidReason(Guid voidReasonId, VoidCompReasonContract contract);
        Task<VoidCompReasonContract> CreateVoidCompReason(VoidCompReasonContract contract);
        Task DeleteVoidReasons(List<Guid> ids);
    }
}
