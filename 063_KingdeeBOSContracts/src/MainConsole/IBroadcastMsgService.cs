using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.MainConsole
{
    /// <summary>
    /// Writes and removes home-page broadcast entries. Both insert variants take the same
    /// arguments, and the recipient list holds int ids.
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IBroadcastMsgService
    {
        /// <summary>
        /// 向首页广播栏中添加一条记录
        /// </summary>
        /// <param name="title">广播内容标题</param>
        /// <param name="content">广播内容</param>
        /// <param name="failureTime">广播内容失效时间</param>
        /// <param name="recuserids">广播接收人Id集合</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        string BroadCastInsert(Context ctx, string title, string content, string sendtype, System.DateTime failureTime, List<int> recuserids, string markid, bool isrecsend);

        /// <summary>
        /// 向首页广播栏中添加一条记录(动态窗口)
        /// </summary>
        /// <param name="title">广播内容标题</param>
        /// <param name="content">广播内容</param>
        /// <param name="failureTime">广播内容失效时间</param>
        /// <param name="recuserids">广播接收人Id集合</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        string ThirdBroadCastInsert(Context ctx, string title, string content, string sendtype, System.DateTime failureTime, List<int> recuserids, string markid, bool isrecsend);

        /// <summary>
        /// 删除广播发送消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="broadIds">广播单据Id集合</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void DeleteBroadCastMsg(Context ctx, List<object> broadIds);
    }
}
