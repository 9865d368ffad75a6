using System.Collections.Generic;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 计划任务通知消息服务
    /// </summary>
    public interface IScheduleMsgService
    {
        /// <summary>
        /// 根据用户id获得配置信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户id</param>
        /// <returns></returns>
        List<ScheduleMsgConfig> GetConfigInfoByUserId(Context ctx, long userId);
    }
}
