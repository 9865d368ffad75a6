using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Trial;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Contracts.Trial
{
    /// <summary> 试用信息服务契约 </summary>
    public interface ITrialInfoService
    {
        /// <summary> 获取试用信息 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formid">试用信息唯一标识</param>
        /// <returns>试用信息</returns>
        TrialInfo GetTrialInfo(Context ctx, string formid);

        /// <summary> 更新试用状态 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formid">试用信息唯一标识</param>
        /// <param name="status">试用信息状态</param>
        void UpdateTrialStatus(Context ctx, string formid, string status);
        
        /// <summary> 获取所有试用记录 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="isUpdateOverdue">立即更新地服务器是否已经逾期</param>
        /// <returns>所有尚未被使用过的试用信息</returns>
        List<TrialInfo> GetAllUsefulTrialInfo(Context ctx, bool isUpdateOverdue);

        /// <summary>
        /// 获取所有试用记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="number">云http地址（许可标示中有）</param>
        /// <returns>所有试用记录</returns>
        List<string> GetAllTrialFormId(Context ctx, string number);

        /// <summary> 获取客户试用记录 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formid">试用信息唯一标识</param>
        /// <returns>试用信息</returns>
        CustTrial GetCustTrial(Context ctx, string formid);

        /// <summary> 发送云服务到期预警消息 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="trialInfo">试用信息</param>
        ResultInfo SendTrialExpMessage(Context ctx, TrialInfo trialInfo);
    }
}
