using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Warn.LlightApp;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.Warn
{
    /// <summary> 服务接口 </summary>
    public interface IWarnLightAppService
    {
        /// <summary> 获取预警已跳转后展示的信息 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户内码</param>
        /// <returns>展示概要</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        SummaryMessageCollection GetUserSummaryMessage(Context ctx, long userId);
        
        /// <summary> 获取消息组下的消息 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="groupid">消息分组</param>
        /// <param name="userid">用户id</param>
        /// <returns>消息</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<MessageGroup> GetUserWarnAppMessageByGroupId(Context ctx, long groupid, long userid);

        /// <summary> 设置消息标记为已读 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userSummryId">消息概括Id</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo SetUserSummaryMessageRead(Context ctx, long userSummryId);

        /// <summary> 查询预警消息组 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userSummryId">预警id</param>
        /// <returns>消息</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        WarnAppMessage GetUserWarnAppGroupMessage(Context ctx, long userSummryId);

        /// <summary> 查询预警消息 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userSummryId">预警id</param>
        /// <returns>消息</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        WarnAppMessage GetUserWarnAppMessage(Context ctx, long userSummryId);
        
        /// <summary> 获取用户预警消息显示设置 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户内码</param>
        /// <returns>获取用户预警消息显示设置</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        UserDisplayMsgSettingCollection GetUserDisplayMsgSettingCollection(Context ctx, long userId);

        /// <summary> 设置用户预警消息显示设置 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户内码</param>
        /// <param name="appSettingId">消息方案内码</param>
        /// <param name="isEnable">是否启用</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo SetUserDisplayMsgSetting(Context ctx, long userId, int appSettingId, bool isEnable);

        /// <summary> 预警消息处理 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messageId">消息内码</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo ProcessMessage(Context ctx, long messageId);

        /// <summary> 发送催办消息 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messageId">消息编号</param>
        /// <param name="opeId">操作干系人FormOperator</param>
        /// <returns>发送结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo SendRemindersMessasge(Context ctx, long messageId, string opeId);

        /// <summary> 预警消息批量处理 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messageIds">消息内码集合</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo ProcessMessageList(Context ctx, List<long> messageIds);

        /// <summary> 批量发送催办消息 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messageIds">消息编号</param>
        /// <param name="opeId">操作干系人FormOperator</param>
        /// <returns>发送结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo SendRemindersMessasgeListToOpeId(Context ctx, List<long> messageIds, string opeId);

        /// <summary> 批量发送催办消息 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messageIds">消息编号</param>
        /// <param name="opeIds">操作干系人FormOperator</param>
        /// <returns>发送结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo SendRemindersMessasgeToOpeIds(Context ctx, List<long> messageIds, List<string> opeIds);
    }
}
