using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Core.Objects.WeiXin;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
namespace Kingdee.BOS.Contracts.WeiXin
{
    /// <summary>
    /// 微信配置服务接口
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IUserWeiXinService
    {
        /// <summary>
        /// 获得微信公众号列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<WeiXinOfficialAccount> GetWXOfficialAccounts(Context ctx);
        
        /// <summary>
        /// 获得微信公众号
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        WeiXinOfficialAccount GetWXOfficialAccountSingle(Context ctx, string AcctID);

        /// <summary>
        /// 获取应用列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="AcctId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<WeiXinQyCrop> GetCrops(Context ctx, string AcctId,int AgentId);

        /// <summary>
        /// 获取应用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="AcctId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        WeiXinQyAgent GetAgentSingle(Context ctx, string AcctId, int AgentId);
        
        /// <summary>
        /// 查询身份映射的记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="weiXinUserMapping">微信身份映射模型</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetWXUserMapByOpenId(Context ctx,WeiXinUserMapping weiXinUserMapping);

        /// <summary>
        /// 查询身份映射的记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="weiXinUserMapping">微信身份映射模型</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetWXUserMapByUserId(Context ctx, WeiXinUserMapping weiXinUserMapping);
        
        /// <summary>
        /// 保存身份映射
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="weiXinUserMapping">微信身份映射模型</param>
        /// <returns>表单操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SaveWXUserMapping(Context ctx,WeiXinUserMapping weiXinUserMapping);

        /// <summary>
        /// 删除身份映射
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="weiXinUserMapping">微信身份映射模型</param>
        /// <returns>表单操作结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult DeleteWXUserMapping(Context ctx, WeiXinUserMapping weiXinUserMapping);

        /// <summary>
        /// 创建菜单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="account">企业号账套</param>
        /// <param name="agentId">应用Id</param>
        /// <returns>创建结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        KDWeiXinResult CreateMenu(Context ctx,WeiXinOfficialAccount account,int agentId);


        /// <summary>
        /// 删除企业号用户菜单，只支持企业号删除个性化菜单，公众号不可以删除全部菜单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="account">企业号账套</param>
        /// <param name="agentId">应用Id</param>
        /// <returns>删除结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        KDWeiXinResult DeleteAllMenus(Context ctx, WeiXinOfficialAccount account,int agentId);
    }
}
