/*
 * Declares payment setup and processing. It reads payment types per tenant location and settings
 * keyed by an int payment type id. It also sets activation, saves cash settings, and processes a
 * payment into a ReceiptContract.
 */
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IPaymentService
    {
        Task<List<PaymentTypeContract>> GetPaymentTypes(Guid tenantLocationId);
        Task<PaymentSettingContract>GetPaymentSetting(int paymentTypeId);
        Task UpdatePaymentTypeActive(int paymentTypeId, bool isActive);
        /// <summary>
        /// Takes a ReceiptContract and returns a ReceiptContract.
        /// </summary>
        Task<ReceiptContract> ProcessPayment(ReceiptContract receipt);
        ///<summary>
        ///cash option
        ///</summary>

        Task CashPaymentSetting(PaymentSettingContract payments);
        Task <List<PaymentSettingContract>>GetPaymentSettings();
    }
}
