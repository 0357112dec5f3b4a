/*
 * Adds a lower-case name property to the base payment-setting contract.
 */
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    public class PaymentSettingContract : PaymentSettingBaseContract
    {
        public string name { get; set; }
    }
}
