/*
 * Three service-charge switches (general, quick sales and table sales), tagged to map both from
 * and to OperationalSetting.
 */
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    [MapFrom(typeof(OperationalSetting))]
    [MapTo(typeof(OperationalSetting))]
    public class OperationalServiceChargeSettingContract : BaseContract
    {
        public bool GeneralServiceCharge { get; set; }
        public bool QuickSalesServiceCharge { get; set; }
        public bool TableSalesServiceCharge { get; set; }
    }
}
