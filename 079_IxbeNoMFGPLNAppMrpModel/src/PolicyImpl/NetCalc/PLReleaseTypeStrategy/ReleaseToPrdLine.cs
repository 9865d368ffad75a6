/*
 * Fills a plan order for release to a production line by reusing the production-order handling and
 * then overwriting only the release type.
 */
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.PLReleaseTypeStrategy
{
    /// <summary>
    /// 计划订单下达类型策略：自制转下达到生产线的处理
    /// </summary>
    public class ReleaseToPrdLine : ReleaseToMO
    {
        /// <summary>
        /// 执行子接口
        /// </summary>
        protected override void OnExecuteSubLogicUnit()
        {
            #region 属性处理
            base.OnExecuteSubLogicUnit();
            // This still runs when the base method returned early without finding a department.
            this.PlanOrderDataView.ReleaseType = Enums.Enu_ReleaseType.ProductLine.ToString("D");//下达类型为生产线
            #endregion
        }
    }
}
