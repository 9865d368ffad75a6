using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 报工单各类型数量上下文
    /// 根据上下文判定最终数量
    /// </summary>
    public interface IOptRptQtyCalcFacadeCtxService
    {
        /// <summary>
        /// 根据上下文判定最终数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operPlanInfo"></param>
        /// <param name="optRptInfo"></param>
        /// <param name="row"></param>
        /// <param name="rptSequenceNotControlOrAlert"></param>
        /// <param name="checkQty"></param>
        /// <param name="isCheckFailSave"></param>
        /// <param name="billTypePara"></param>
        /// <param name="isBillConvert">是否单据转换</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        decimal DoValidate(Context ctx, DynamicObject operPlanInfo, DynamicObject optRptInfo, DynamicObject row, bool rptSequenceNotControlOrAlert, IOptRptQtyCalcFactoryService factory, ref bool checkQty, ref bool isCheckFailSave, DynamicObject billTypePara, bool isBillConvert = false);

    }
}
