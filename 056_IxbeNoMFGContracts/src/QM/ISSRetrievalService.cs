using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using System.ServiceModel;
using IxbeNo.Core.MFG.QM.ParamOption;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

 
namespace IxbeNo.MFG.Contracts.QM
{
    
    /// <summary>
    /// 成品抽检
    /// </summary> 
    public interface ISSRetrievalService
    {
        /// <summary>
        /// 获取抽检号 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ssrso">成品抽检参数集合</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSampleCode(Context ctx, SSRSOption ssrso);

        /// <summary>
        /// 获取成品抽检结果
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="ssrso">成品抽检参数集合</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetSSRetrievalResult(Context ctx, SSRSOption ssrso);

        /// <summary>
        /// 获取抽检方案表达结果
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="ssExpOption">计算方案相应参数</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        SSExpOption GetSSExpressionResult(Context ctx, SSExpOption ssExpOption);
    }
}
