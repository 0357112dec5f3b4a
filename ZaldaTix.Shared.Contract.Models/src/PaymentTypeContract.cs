/*
 * Payment type whose IsActive follows its first payment setting, and is false when the list is
 * null or empty; the settings list itself is left out of JSON.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    public class PaymentTypeContract : PaymentTypeBaseContract
    {
        [JsonIgnore]
        public IList<PaymentSettingContract> paymentSettings { get; set; }
        public bool IsActive => (paymentSettings?.FirstOrDefault()?.IsActive).GetValueOrDefault();
    }
}
