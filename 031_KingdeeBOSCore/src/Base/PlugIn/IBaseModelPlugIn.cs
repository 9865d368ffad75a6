using Kingdee.BOS.Core.Bill.PlugIn;

namespace Kingdee.BOS.Core.Base.PlugIn
{
    /// <summary>
    /// 基础资料模型插件：事件与单据模型插件相同
    /// </summary>
    public interface IBaseModelPlugIn : IBillModelPlugIn
    {
    }
}
