using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// General settings request, written onto the OperationalSetting row like the other setting
    /// contracts: the general members that no other setting contract covers.
    /// </summary>
    [MapTo(typeof(OperationalSetting))]
    public class GeneralSettingContract : BaseContract
    {
        public string Language { get; set; }
        public int LoginTimeOutInMinutes { get; set; }
        public int? CurrencyID { get; set; }
    }
}
