using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.BusinessEntity.Warn;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Warn.LlightApp;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.Warn
{
    /// <summary> 预警轻应用明细样式契约 </summary>
    public interface IWarnAppSetDetialStyleService
    {
        /// <summary> 提交轻应用详情样式 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="json">轻应用详情样式</param>
        /// <param name="lappsetid">轻应用详情设计id</param>
        void AddGetWarnAppSettingDetialStyle(Context ctx, string json, int lappsetid);

        /// <summary> 提交轻应用详情样式 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="variableitems">显示字段</param>
        /// <param name="LappsetId">轻应用详情设计id</param>
        void AddGetWarnAppSettingDetialStyle(Context ctx, List<Variableitems> variableitems, int LappsetId);
    }
}
