using System.ComponentModel;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.MTOINVAdjust
{
    /// <summary>
    /// 描述 MTO库存调整-列表基类
    /// </summary>
    [Description("MTO库存调整 - 列表基类")]
    public class MTOINVBaseList : AbstractMFGListPlugIn
    {
    }
}
