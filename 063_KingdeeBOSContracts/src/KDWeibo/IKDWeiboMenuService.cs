using Kingdee.BOS.Core.Objects.WeiXin;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.KDWeibo
{
    /// <summary>
    /// 微博菜单服务接口
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IKDWeiboMenuService
    {
        /// <summary>
        /// 发布微博菜单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="acctId">微博号ID</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        KDWeiXinResult CreateMenu(Context ctx, object acctId);

        /// <summary>
        /// 发布微博菜单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="acctId">微博号ID</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        KDWeiXinResult CreateMenu(Context ctx, object acctId, Dictionary<string, string> variables);

        /// <summary>
        /// 通过用户号，得到通讯小团列表
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        KDWeiXinResult GetXTpubs(Context ctx, object mId);

        /// <summary>
        /// 创建一个通讯小团
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        KDWeiXinResult CreatePub(Context ctx, object pname, object pkey, object photoname, object photobase64);

        /// <summary>
        /// 给通讯小团设置管理员
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        KDWeiXinResult SetPubAdmin(Context ctx, string mid, string pubid, string pkey, List<string> sayid, string ssb);

        /// <summary>
        /// 判断通讯小团名字是否已经存在
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        KDWeiXinResult IsExistPubacc(Context ctx, object mid, object pubName);
    }
}
