using System;
using Kingdee.BOS.Core.Bill.PlugIn;

namespace Kingdee.BOS.Core.Base.PlugIn
{
    /// <summary>
    /// 基础资料模型插件代理集合类
    /// </summary>
    [Serializable]
    public class BaseModelPlugInProxy : BillModelPlugInProxy
    {
    }
}
