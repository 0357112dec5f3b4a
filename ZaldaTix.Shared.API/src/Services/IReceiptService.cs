/*
 * Declares reading one receipt by id as the Receipt data model.
 */
using System;
using System.Threading.Tasks;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.API.Services
{
    public interface IReceiptService
    {
        Task<Receipt> GetFullReceipt(Guid receiptId);
    }
}
