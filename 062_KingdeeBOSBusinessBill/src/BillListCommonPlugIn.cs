using System.ComponentModel;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Util;


namespace Kingdee.BOS.Business.Bill
{

    /// <summary>
    /// 单据列表插件-通用
    /// </summary>
    [Description("单据列表插件-通用"), HotUpdate]
    public class BillListCommonPlugIn : AbstractListPlugIn
    {
    }
}
