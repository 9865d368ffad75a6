using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.Warn.WarnObject;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Contracts.Warn
{
    /// <summary> 预警对象服务契约 </summary>
    public interface IWarnObjectService
    {
        /// <summary> 获取预警对象注册的处理插件列表 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ids">消息内码集合 用‘：’分割</param>
        /// <returns>限制注册的处理插件列表</returns>
        List<WarnObjRegPluginModel> GetWarnObjRegPluginList(Context ctx, string ids);
    }
}
