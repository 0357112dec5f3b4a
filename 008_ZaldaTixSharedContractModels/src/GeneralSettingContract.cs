using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// General settings request, written onto the OperationalSetting row like the other setting
    /// contracts; no member is read.
    /// </summary>
    [MapTo(typeof(OperationalSetting))]
    public class GeneralSettingContract : BaseContract
    {
    }
}
