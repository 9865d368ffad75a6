using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Warn.LlightApp;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.Warn
{
    /// <summary> 预警轻应用服务契约 </summary>
    public interface IWarnAppSettingFieldService
    {
        /// <summary> 提交轻应用字段设计 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="model">轻应用字段设计实体</param>
        /// <returns>主键</returns>
        int AddGetWarnAppSettingFiled(Context ctx, WarnAppSettingField model);

        /// <summary> 批量提交解锁应用字段 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="model">字段</param>
        void AddGetWarnAppSettingFiledList(Context ctx, List<WarnAppSettingField> model);
    }
}
