using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.BusinessEntity.Trial;
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Contracts.Trial
{
    /// <summary> 云试用申请及使用记录服务契约（标准系统部署在中台时） </summary>
    public interface ICloudTrialInfoService
    {
        /// <summary> 接收标准系统发送的云试用申请信息 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="prodInstCode">产品实例编码</param>
        /// <param name="productVersion">产品版本号</param>
        ResultInfo<List<TrialInfo>> GetTrialInfoList(Context ctx, string prodInstCode, string productVersion);

        /// <summary> 记录独立部署标准系统的申请及使用记录 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">云服务的FormId</param>
        ResultInfo AddTrialInfoRecord(Context ctx, string formId);
    }
}
