using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.MTOINVAdjust
{
    /// <summary>
    /// 描述 MTO库存释放-列表
    /// </summary>
    [Description("MTO库存释放 - 列表")]
    public class MTOINVReleaseList : MTOINVBaseList
    {
    }
}
