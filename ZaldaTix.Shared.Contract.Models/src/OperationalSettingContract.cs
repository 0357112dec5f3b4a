/*
 * Adds a currency label to the base operational-setting contract.
 */
using Newtonsoft.Json;
using ZaldaTix.Shared.Data.Extensions;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    public class OperationalSettingContract : OperationalSettingBaseContract
    {
        public string CurrencyLabel { get; set; }
    }



}
