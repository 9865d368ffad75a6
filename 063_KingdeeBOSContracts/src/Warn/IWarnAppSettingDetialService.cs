using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Warn.LlightApp;

namespace Kingdee.BOS.Contracts.Warn
{
    /// <summary> 预警轻应用服务契约 </summary>
    public interface IWarnAppSettingDetialService
    {
        /// <summary> 提交轻应用详情设计 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="model">轻应用字段设计实体</param>
        /// <returns>主键</returns>
        int AddGetWarnAppSettingDetial(Context ctx, WarnAppSettingDetial model);
    }
}
