using Kingdee.BOS.Mobile.PlugIn;

namespace Kingdee.BOS.Mobile.Bill
{
    /// <summary>
    /// 移动端单据模型层事件代理类
    /// </summary>
    public class MobileBillModelPlugInProxy : MobileModelPlugInProxy
    {
    }
}
