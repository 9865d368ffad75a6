using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Authentication;
using System.ServiceModel;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Contracts.MessageCenter
{
    /// <summary>
    /// Message ids are long values throughout; the history methods work on history messages,
    /// separate from current ones.
    /// </summary>
    public interface IMessageCenterService
    {
        /// <summary>
        /// 获取未读消息列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息Id数组</param>
        /// <returns>消息列表</returns>
        List<MessageInfo> GetMessageInfos(Context ctx, long[] msgIds);

        /// <summary>
        /// 获取未读单据消息列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息Id数组</param>
        /// <returns>单据消息数组</returns>
        List<MessageItemEntityInfo> GetMessageItemEntityInfos(Context ctx, long[] msgIds);

        /// <summary>
        /// 置消息为已读状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgId">消息Id</param>
        /// <returns>执行结果</returns>
        ResultInfo SetMessageItemReaded(Context ctx, long msgId);

        /// <summary>
        /// 设置多个消息为已读状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息Id列表</param>
        /// <returns>执行结果</returns>
        ResultInfo SetMessageItemsReaded(Context ctx, long[] msgIds);

        /// <summary>
        /// 删除消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息Id列表</param>
        /// <returns>执行结果</returns>
        ResultInfo DeleteMessageItems(Context ctx, long[] msgIds);

        /// <summary>
        /// 删除历史消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息Id列表</param>
        /// <returns>执行结果</returns>
        ResultInfo DeleteHistoryMessageItems(Context ctx, long[] msgIds);

        /// <summary>
        /// 合并所有消息
        /// </summary>
        /// <param name="lstitems">消息记录</param>
        JSONArray MergeMessageItemToClientWithCenter(Context ctx,List<MessageItem> lstitems);

        /// <summary>
        /// 输出实时打印消息调试信息
        /// </summary>
        void LogHelperDebug(Context ctx,string debugstring);

        /// <summary>
        /// 启动消息清理后台任务   
        /// </summary>
        ResultInfo<string> StartCleanupTask(Context ctx);

        /// <summary>
        /// 获取消息项数组
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息Id集合</param>
        /// <returns>消息项数组</returns>
        List<MessageCenterItem> GetMessageCenterItems(Context ctx, long[] msgIds);

        /// <summary>
        /// 获取红点链接的弹出式界面参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgId">消息Id</param>
        /// <returns>弹出式界面参数</returns>
        RedDotLinkPopParameter GetRedDotLinkPopParameter(Context ctx, long msgId);

        /// <summary>
        /// 获取消息详细显示的参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgId">消息Id</param>
        /// <returns>点击详细视图单据的参数</returns>
        MessageItemDetailShowParameter GetMessageDetailShowParameter(Context ctx, long msgId);

        /// <summary>
        /// 点击消息栏某条消息时，获取的打开单据参数
        /// </summary>
        MessageBarItemClickShowParameter GetMessageBarItemClickShowParameter(Context ctx, long msgId);

        /// <summary>
        /// 获取历史消息列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息Id数组</param>
        /// <returns>消息列表</returns>
        List<MessageItemInfo> GetHistoryMessageItemInfos(Context ctx, long[] msgIds);

        /// <summary>
        /// 获取历史消息实例列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息Id数组</param>
        /// <returns>历史消息实例</returns>
        List<MessageItemEntityInfo> GetHistoryMessageItemEntityInfos(Context ctx, long[] msgIds);

        /// <summary>
        /// 点击历史消息查看详情
        /// </summary>
        MessageItemDetailShowParameter GetHistoryMessageDetailShowParameter(Context ctx, long msgId);

        /// <summary>
        /// 设置历史消息已读
        /// </summary>
        ResultInfo SetHistoryMessageItemReaded(Context ctx,long msgId);

        /// <summary>
        /// 设置相关消息已读
        /// </summary>
        ResultInfo SetRelateMessageItemsReaded(Context ctx, List<string> relateIds);
    }
}
