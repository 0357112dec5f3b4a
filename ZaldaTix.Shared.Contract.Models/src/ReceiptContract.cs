/*
 * Receipt contract adding its list of payments under a lower-case property name.
 */
using System.Collections.Generic;
using AutoMapper;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    public class ReceiptContract : ReceiptBaseContract
    {
        public List<PaymentContract> payments { get; set; }
    }
}
