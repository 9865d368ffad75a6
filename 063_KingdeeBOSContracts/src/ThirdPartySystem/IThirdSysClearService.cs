using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.ThirdSystem;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Contracts.ThirdPartySystem
{
    /// <summary> 第三方系统清理服务 </summary>
    public interface IThirdSysClearService
    {
        /// <summary>退订云服务时标准系统清空相关表SQL</summary>
        /// <param name="ctx">上下文</param>
        ResultInfo<List<ThirdClearInfo>> GetClearSqlInfo(Context ctx);

        /// <summary>退订云服务时标准系统清空相关表sql执行</summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sqlList">带清数据的sql</param>
        ResultInfo ClearThirdSysInfo(Context ctx, List<ThirdClearInfo> sqlList);
    }
}
