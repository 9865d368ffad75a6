/*
 * Fills a plan order for subcontract release. It sets the release type, uses the demand material's
 * subcontract unit, clears the production department and fills a missing supplier from the supply
 * material's default supplier.
 */
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.PLReleaseTypeStrategy
{
    /// <summary>
    /// 计划订单下达类型策略：委外转下达到委外订单的处理
    /// </summary>
    public class ReleaseToSubcon : AbstractReleaseTypeStrategy
    {
        #region 执行
        /// <summary>
        /// 执行子接口
        /// </summary>
        protected override void OnExecuteSubLogicUnit()
        {
            #region 属性处理
            this.PlanOrderDataView.ReleaseType = Enums.Enu_ReleaseType.SubRequest.ToString("D");//下达类型为委外
            this.PlanOrderDataView.UnitID_Id = this.DemandMaterialRowView.SubUnitId;//计划订单单位取委外单位
            this.PlanOrderDataView.PrdDeptId_Id = 0;//生产部门清空
            // A supplier id of zero or below counts as empty; without a supply material the
            // supplier is left unchanged.
            if (null != this.SupplyMaterialRowView
                && this.PlanOrderDataView.SupplierId_Id <= 0)
            {
                this.PlanOrderDataView.SupplierId_Id = this.SupplyMaterialRowView.DefSupplierId;
            }
            #endregion
        }
        #endregion
    }
}
