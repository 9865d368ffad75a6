using System.Collections.Generic;
using Kingdee.BOS.BizTipsInfo;
using Kingdee.BOS.Core;
using System.ServiceModel;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 消息打通接口定义
    /// </summary>
    public interface IBizTipsInfosService 
    {
        /// <summary>
        /// 供业务系统使用的批量获取业务消息
        /// </summary>
        /// <param name="bizHost">业务系统标识</param>
        /// <param name="param">查询条件</param>
        /// <returns>业务消息集合</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IDictionary<string, IBizTipsInfos> GetBizTipsInfos(Context ctx, string bizHost, KDBizTipsQueryParameter param);

        /// <summary>
        /// 供业务系统使用的批量更新业务消息
        /// </summary>
        /// <param name="bizHost">业务系统标识</param>
        /// <param name="tips">需要推送的业务消息集合</param>
        /// <returns>业务消息批量更新结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, bool> SaveBizTipsInfos(Context ctx, string bizHost, List<IBizTipsInfos> tips);

        /// <summary>
        /// 获取消息的最后更新时间
        /// </summary>
        /// <param name="bizHost">业务系统标识</param>
        /// <returns>业务消息最后更新时间</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        System.DateTime GetBizTipsLastDate(Context ctx, string bizHost);

        /// <summary>
        /// 供业务系统使用的根据唯一键更新消息字段
        /// </summary>
        /// <param name="bizHost">业务系统标识</param>
        /// <param name="param">唯一键参数集合</param>
        /// <returns>更新结果</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool UpdateBizTipsInfosField(Context ctx, string bizHost, KDBatchUpdateParameter param);


        /// <summary>
        /// 供业务系统使用的批量更新用户消息调查
        /// </summary>
        /// <param name="bizHost">业务系统标识</param>
        /// <param name="invstes">需要推送的调查结果集合</param>
        /// <returns>批量更新结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, bool> SaveInvestigates(Context ctx, string bizHost,List<KDBizTipsInvestigate> invstes);

        /// <summary>
        /// 供业务系统使用的批量获取用户消息调查结果
        /// </summary>
        /// <param name="bizHost">业务系统标识</param>
        /// <param name="param">查询参数</param>
        /// <returns>用户消息调查结果</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<string, KDBizTipsInvestigate> GetInvestigates(Context ctx, string bizHost, KDBizTipInvestigateQueryParameter param);

        /// <summary>
        /// 返回当前服务器所对应的域ID
        /// </summary>
        /// <returns>当前服务器所对应的域ID</returns>
        string GetDomainFNumber(Context ctx, string subSystemFID);

        /// <summary>
        /// 隐患清理
        /// </summary>
        /// <param name="bizHost"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool ClearObsoleteData(Context ctx, string bizHost);
    }
}
