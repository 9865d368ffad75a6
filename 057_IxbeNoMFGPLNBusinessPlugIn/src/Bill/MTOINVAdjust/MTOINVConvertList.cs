using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.MTOINVAdjust
{
    /// <summary>
    /// 描述 MTO库存转换-列表
    /// </summary>
    [Description("MTO库存调整 - 列表")]
    public class MTOINVConvertList : MTOINVBaseList
    {
    }
}
