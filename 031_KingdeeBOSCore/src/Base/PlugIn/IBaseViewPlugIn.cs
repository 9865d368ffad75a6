using Kingdee.BOS.Core.Bill.PlugIn;

namespace Kingdee.BOS.Core.Base.PlugIn
{
    /// <summary>
    /// 基础资料视图插件：事件与单据视图插件相同
    /// </summary>
    public interface IBaseViewPlugIn : IBillViewPlugIn
    {
    }
}
