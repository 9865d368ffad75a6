/*
 * Declares a WCF service contract for tips, topic state, authentication, help-assistant and
 * online-tips calls, each taking a Context and returning a result wrapper. ServiceContract and
 * OperationContract come from WCF, where only members marked OperationContract become service
 * operations. Here SendTips alone carries that mark, and it names ServiceFault as its fault detail
 * type.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.BusinessEntity.HelpAssistant;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.VelvaLia;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.CloudPlat
{
    /// <summary>
    /// 服务定义
    /// </summary>
    [ServiceContract]
    [Kingdee.BOS.Rpc.RpcServiceError]
    public interface ICloudPlatServcie
    {
        /// <summary>
        /// 微信消息代理
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="topicinfo"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo<ForumTopicResult> SendTips(Context ctx, ForumTopicInfo topicinfo);

        /// <summary>
        /// Takes a whole ForumTopicList where SendTips takes a single ForumTopicInfo, yet both
        /// return the same ForumTopicResult wrapper.
        /// </summary>
        ResultInfo<ForumTopicResult> UpdateTopicState(Context ctx, ForumTopicList topiclistinfo);

        /// <summary>
        /// Needs the live form view plus an auth code; it differs from ReadAllTips only in taking a
        /// tid instead of a redirect URL.
        /// </summary>
        ResultInfo<ForumTopicResult> ReadTips(
            Context ctx, IDynamicFormView view, string authcode, string tid);

        ResultInfo<ForumTopicResult> ReadAllTips(
            Context ctx, IDynamicFormView view, string authcode, string redirecturl);

        /// <summary>
        /// 企业微信 统一认证
        /// </summary>
        /// <param name="prod_inst_code">云之家实例编码</param>
        /// <param name="uid">用户编码</param>
        /// <returns></returns>
        ResultInfo<VelvaLiaAuthResult> Authentication(Context ctx, string prod_inst_code, string uid);

        #region 小助手	
        
        /// <summary>
        /// 获取小助手信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        HelpAssistantResult<List<HelpAssistantantInfo>> UpdateHelpAssistInfo(Context ctx, HelpAssistantRequestInfo request);

        /// <summary>
        /// 加载展示小助手
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        HelpAssistantResult<List<NewHelperRedInfo>> GetNewHelperRed(Context ctx, HelpAssistantRequestInfo request);

        #endregion

        #region OnLinkTips

        /// <summary>
        /// Shares its name and request type with the member of IOnLineTipsService, but returns a
        /// HelpAssistantResult wrapper rather than ResultInfo.
        /// </summary>
        Kingdee.BOS.BusinessEntity.HelpAssistant.HelpAssistantResult<List<Kingdee.BOS.BusinessEntity.OnLineTips.OnLineTipsInfo>> UpdateOnLineTipsInfo(Kingdee.BOS.Context ctx, Kingdee.BOS.BusinessEntity.OnLineTips.OnLineTipsRequestInfo request);

        Kingdee.BOS.BusinessEntity.HelpAssistant.HelpAssistantResult<List<Kingdee.BOS.BusinessEntity.OnLineTips.OnLineTipsMouldInfo>> UpdateOnLineTipsMouldInfo(Kingdee.BOS.Context ctx, Kingdee.BOS.BusinessEntity.OnLineTips.OnLineTipsRequestInfo request);

        #endregion
    }
}
