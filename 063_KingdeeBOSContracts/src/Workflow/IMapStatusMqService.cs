using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Schedules;

namespace Kingdee.BOS.Contracts.Workflow
{
    /// <summary> 状态跟踪报错消息服务 </summary>
    public interface IMapStatusMqService
    {
        /// <summary> 保存状态回写错误消息 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="message">消息服务实体</param>
        /// <param name="exceptionMsgId">错误记录目录表单id</param>
        void UpdateMapStateMqExceptionMsgId(Context ctx, AsyncMessage message, int exceptionMsgId);
    }
}
