/*
 * Declares a WCF contract for help-assistant lookups, each taking a Context and a
 * HelpAssistFormInfo.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.HelpAssistant;
using System.ServiceModel;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.CloudPlat
{
    /// <summary>
    /// All three members carry OperationContract and name ServiceFault as fault detail. The two
    /// existence checks have identical parameter and return types, so only the method name selects
    /// the IDE variant.
    /// </summary>
    [ServiceContract]
    [Kingdee.BOS.Rpc.RpcServiceError]
    public interface IHelpAssistantService
    {
        /// <summary>
        /// 获取小助手信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formInfo"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo<HelpAssistantantInfo> GetHelpAssistInfo(Context ctx, HelpAssistFormInfo formInfo);
        /// <summary>
        /// 加载展示小助手
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formInfo"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo<NewHelpShowInfo> IsExistHelpAssistInfo(Context ctx, HelpAssistFormInfo formInfo);
        /// <summary>
        /// 加载展示IDE小助手
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formInfo"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo<NewHelpShowInfo> IsExistHelpAssistInfoForIDE(Context ctx, HelpAssistFormInfo formInfo);
    }
}
