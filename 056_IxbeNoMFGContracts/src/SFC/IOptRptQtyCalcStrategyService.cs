using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 报工单数量策略
    /// 一类报工单对应一种策略
    /// </summary>
    public interface IOptRptQtyCalcStrategyService
    {
        /// <summary>
        /// 报工单上下文判定
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operPlanInfo"></param>
        /// <param name="optRptInfo"></param>
        /// <param name="row"></param>
        /// <param name="rptSequenceNotControlOrAlert"></param>
        /// <param name="billTypePara"></param>        
        /// <param name="isBillConvert">是否单据转换</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        decimal DoValidate(Context ctx, DynamicObject operPlanInfo, DynamicObject optRptInfo, DynamicObject row, bool rptSequenceNotControlOrAlert, DynamicObject billTypePara, bool isBillConvert = false);
    }
}
